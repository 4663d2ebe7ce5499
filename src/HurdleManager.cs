using UnityEngine;

public class HurdleManager : MonoBehaviour
{
    /// <summary>
    /// hurdle is indexed 0 to 6, so it needs at least 7 entries.
    /// </summary>
    public GameObject[] hurdle;     //Hurdle Array [7]        
    int choice;

    static float position_x = 3.7f;            //Position of Hurdle
    float position_y;                           //Position of Hurdle
    float previous_position_x;                  //Previsous position of Hurdle
    static float position_hurdle;                //Position of Patch
    int hurdle_count;
    void Awake()                                //Assing all values at just before app start.
    {
        // Hurdles start at z -20, ahead of the first coin row at -33.
        position_hurdle = - 20.0f;                //Assinging Position of Patch
        InvokeRepeating("Hurdle", 0.0f, 0.01f);  //Invoking Hurdle Method
        previous_position_x = 3.7f;
        position_x = 3.7f;
        hurdle_count = 0;
    }


    void Hurdle()                                 //Generation of Hurdle
    {
        if(ChangePattern.position * (-124) <= position_hurdle)              //position_hurdle
        {
            // Same lane reroll as the coins so consecutive hurdles never share a lane.
            while(previous_position_x == position_x)
            {
                position_x = Random.Range(0, 3) * 3.0f + 0.7f; //Hurdle Position Random with random() method
                if (position_x == 6.7f)
                {
                    position_x = 6.5f;
                }
            }
            // Fifteen random picks from entries 0 to 5 (Range excludes 6), then entry 6 once, then
            // the count resets.
            if (hurdle_count < 15)
            {
                choice = Random.Range(0, 6);        //Chooising random Hurdle from Its array
                hurdle_count++;
            }
            else
            {
                choice = 6;        //Chooising last Hurdle from Its array
                hurdle_count = 0;
            }
            
            GameObject Cloned = (GameObject)Instantiate(hurdle[choice]);    //Create Hurdle
            Cloned.transform.position = new Vector3(position_x, Cloned.transform.position.y, position_hurdle); //assigning Current Dynamic Position
            Destroy(Cloned, 50); //Destroy Hurdle after 50 seconds

            // Each hurdle sits 10 units further down negative z than the last.
            position_hurdle -= 10f;                      //Decreasing Hurdle Position
            previous_position_x = position_x;
        }
    }
}
