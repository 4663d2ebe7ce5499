/*
 * Moves the player forward at a speed that grows over time and steers it between three lanes at x
 * 0.7, 3.7 and 6.7 from touch swipes, arrow keys and UI buttons. Input only sets flags (isLeft,
 * isRight, up, down), and Update then acts on them. It eases a lane change over several frames,
 * pushes a jump with a force chosen by speed, or shrinks the collider for a duck. Any collision
 * clears jump, so one jump is allowed per landing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerMove : MonoBehaviour
{
    public Animation animations;
    public string[] anim_names;
    public float minSwipeLength = 50f;
    /// <summary>
    /// isLeft and isRight mark a lane change in progress, while isCenter, maxLeft and maxRight mark
    /// the lane the player is in.
    /// </summary>
    bool isLeft;
    bool isRight;
    bool isCenter;

    bool maxLeft;
    bool maxRight;

    /// <summary>
    /// jump is true from takeoff until the next collision and blocks another jump in that time.
    /// </summary>
    bool jump;
    bool down;
    bool up;
    float max_left;
    float max_right;
    float max_center;
    float max_center2;
    float down_speed;

    Rigidbody player_rigidbody;
    public CapsuleCollider capsule_collider;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    float speed;
    public Text swipe_position;

    public GameObject left_mark;
	public GameObject right_mark;


    public AudioSource audio_source;
    public AudioClip jump_clip;
    public AudioClip turn_clip;

    int jump_count;
	void Awake()
	{
        jump_count = 0;
        // Resets the shared score that Score increments, so each load of this scene starts a run
        // at 0.
        Score.player_socre = 0;
        this.transform.position = new Vector3(3.7f, -0.12f, -2.97f);
	}

    // Use this for initialization
    void Start()
    {
        player_rigidbody = GetComponent<Rigidbody>();
        isCenter = true;

        max_left = 6.7f;
        max_right = 0.7f;
        max_center = 3.7f;
        down_speed = -0.02f;

        speed = 7f;
    }


    void FixedUpdate()
    {
		// Adds 0.01 per physics step until speed reaches 20; with the default 0.02 s fixed step,
		// the climb from 7 takes about 26 seconds.
		if (speed < 20f)
		{
			speed += 0.01f;
		}
    }

    // Update is called once per frame
    void Update()
    {
        DetectSwipe();
        
		transform.Translate(Vector3.forward * speed * Time.deltaTime);

		// Queues the first clip behind whatever is playing, so running resumes once a duck clip
		// ends.
		animations.PlayQueued(anim_names[0], QueueMode.CompleteOthers);



		if (Input.GetKey(KeyCode.UpArrow))
		{
			Jump();
		}
		if (up)
		{
            left_mark.SetActive(false);
            right_mark.SetActive(false);
			// The force is picked by speed band; for example, at speed 12 the upward push is 300.
			if(speed < 10)
			{
                Debug.Log(speed+"  1  ");
	  			player_rigidbody.AddForce(0, 250, 0);
			}
			else if(speed < 15)
			{
                Debug.Log(speed + "  2  ");
                player_rigidbody.AddForce(0, 300, 0);
			}
			else if(speed < 21)
			{
                Debug.Log(speed + "  3  ");
                player_rigidbody.AddForce(0, 310, 0);
			}
			else if(speed < 26)
			{
                Debug.Log(speed + "  4  ");
                player_rigidbody.AddForce(0, 320, 0);
			}
            // up is a one-shot flag; the arrow key goes through Jump, so holding it jumps once a landing.
            up = false;
        }

        // Ducking halves the collider, and DownWait restores its height 0.7 s after the last frame
        // in which this branch ran.
        if (Input.GetKey(KeyCode.DownArrow) || down)
        {
            animations.Play(anim_names[1]);
			animations[anim_names[1]].speed = 1.5f;
            capsule_collider.height = 1;
            capsule_collider.center = new Vector3(0, 0.5f, 0);

            // In the air, y eases 20 percent a frame toward -0.02, and the swipe flag clears once
            // y is below -0.01; on the ground it clears at once, while a held arrow key keeps the
            // duck going.
            if (jump)
            {
                transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, down_speed, .2f), transform.position.z);
               
                if (transform.position.y < -0.01)
                {
                    down = false;
                }
            }
            else
            {
                down = false;
            }
            
            
            // Restarts the restore coroutine every frame the duck is active.
            StopAllCoroutines();
            StartCoroutine(DownWait());

            
        }


        // Each frame moves 25 percent of the remaining distance: from 3.7 toward 6.7, x goes 4.45,
        // 5.01, 5.43 and passes 6.5 after about ten frames, then stays there, short of 6.7.
        if (isLeft && !maxLeft)
        {
            if (isCenter)
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, max_left, .25f), transform.position.y, transform.position.z);
                if (transform.position.x > 6.5)
                {
                    isLeft = false;
                    isCenter = false;
                    maxLeft = true;
                    maxRight = false;
                }
            }
            else
            {
                // Not being in the center here means the player is in the right lane, so a left
                // move ends at the center once x passes 3.6.
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, max_center, .25f), transform.position.y, transform.position.z);
                if (transform.position.x > 3.6)
                {
                    isLeft = false;
                    isCenter = true;
                    maxLeft = false;
                    maxRight = false;
                }
            }
        }

        if (isRight && !maxRight)
        {
            if (isCenter)
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, max_right, .25f), transform.position.y, transform.position.z);
                if (transform.position.x < 0.8)
                {
                    maxLeft = false;
                    isRight = false;
                    isCenter = false;
                    maxRight = true;
                }
            }
            else
            {
                // Here the player is in the left lane, so a right move ends at the center once x
                // drops below 3.8.
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, max_center, .25f), transform.position.y, transform.position.z);
                if (transform.position.x < 3.8)
                {
                    isRight = false;
                    isCenter = true;
                    maxRight = false;
                    maxLeft = false;
                }
            }
        }
    }

    public void DetectSwipe()
    {

        // Only the first touch counts, and firstPressPos is kept until a new touch begins. A drag
        // past the threshold is therefore classified again on each Moved frame, and the state
        // guards below stop the repeats.
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);

            if (t.phase == TouchPhase.Began)
            {
                //save began touch 2d point
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }
            if (t.phase == TouchPhase.Moved)
            {
                //save current touch 2d point
                secondPressPos = new Vector2(t.position.x, t.position.y);

                //create vector from the two points
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                // Drags shorter than minSwipeLength pixels are ignored. A drag of (30, 80) is
                // about 85 long, normalizes to (0.35, 0.94) and counts as up; a diagonal (60, 60)
                // gives (0.71, 0.71) and matches no direction.
                if (currentSwipe.magnitude < minSwipeLength)
                {
                    return;
                }

                //normalize the 2d vector
                currentSwipe.Normalize();

                //swipe upwards
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    if (!jump)
                    {
                        jump = true;
                        jump_count++;
                        up = true;
                        audio_source.PlayOneShot(jump_clip);
                    }
                }
                //swipe down
                else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    down = true;
                    audio_source.PlayOneShot(jump_clip);
                }
                //swipe left
                else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    // A left swipe is refused while a right move is running or while already in
                    // the left lane, so two moves never overlap.
                    if (!isRight && !maxLeft)
                    {
                        isLeft = true;
                        audio_source.PlayOneShot(turn_clip);
                    }
                }
                //swipe right
                else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && !isLeft && !maxRight)
                {
                    isRight = true;
                    audio_source.PlayOneShot(turn_clip);
                }
            }
        }
        else
        {
        }
    }

    IEnumerator DownWait()
    {
        yield return new WaitForSeconds(0.7f);
        capsule_collider.height = 1.89f;
        capsule_collider.center = new Vector3(0, 1, 0);
    }

    /// <summary>
    /// Contact with a Slider hides the lane markers and any other contact shows them; every
    /// collision ends the jump.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Slider")
        {
            left_mark.SetActive(false);
            right_mark.SetActive(false);
        }
        else
        {
            left_mark.SetActive(true);
            right_mark.SetActive(true);
        }
        jump = false;
    }

    public void RightBtn()
    {
        if (!isLeft && !maxRight)
        {
            isRight = true;
        }
    }
    public void leftBtn()
    {
        if (!isRight && !maxLeft)
        {
            isLeft = true;
        }
    }
    public void downBtn()
    {
        down = true;
    }

    /// <summary>
    /// Uses the same guard as the up swipe but plays no sound; the up arrow key calls it every
    /// frame it is held.
    /// </summary>
    public void Jump()
    {
        if (!jump)
        {
            jump = true;
            jump_count++;
            up = true;
        }
    }

}
