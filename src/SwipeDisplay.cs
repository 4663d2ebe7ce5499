/*
 * Shows the direction of the latest touch swipe in a text label, using the same test as
 * PlayerMove.DetectSwipe but with a 200-pixel default threshold. The label keeps the last result
 * until another swipe replaces it.
 */
using UnityEngine;

public class SwipeDisplay : MonoBehaviour {

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;


    public float minSwipeLength = 200f;
	public UnityEngine.UI.Text swipe_position;
    // Update is called once per frame
    void Update()
    {
        DetectSwipe();
    }

    public void DetectSwipe()
    {

        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);

            if (t.phase == TouchPhase.Began)
            {
                //save began touch 2d point
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }
            // Each Moved frame measures from the touch start, so one long drag can rewrite the
            // label many times.
            if (t.phase == TouchPhase.Moved)
            {
                //save current touch 2d point
                secondPressPos = new Vector2(t.position.x, t.position.y);

                //create vector from the two points
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                // A normalized direction counts as vertical when x lies between -0.5 and 0.5 and
                // as horizontal when y does. For example, (0.6, 0.8) is up and (-0.89, 0.45) is
                // left, while (0.71, 0.71) matches neither and leaves the label unchanged.
                if (currentSwipe.magnitude < minSwipeLength)
                {
                    return;
                }

                //normalize the 2d vector
                currentSwipe.Normalize();

                //swipe upwards
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipe_position.text = "Up Swipe";
                }
                //swipe down
                else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipe_position.text = "Down Swipe";
                }
                //swipe left
                else if (currentSwipe.x < 0 && currentSwipe.y > -0.5 && currentSwipe.y < 0.5)
                {
                    swipe_position.text = "Left Swipe";
                }
                //swipe right
                else if (currentSwipe.x > 0 && currentSwipe.y > -0.5 && currentSwipe.y < 0.5)
                {
                    swipe_position.text = "Right Swipe";
                }
            }
        }
        else
        {
        }
    }
}
