using UnityEngine;

/// <summary>
/// Spawns coins ahead of the rider, one row every 10 units of z, in a lane differing from the
/// previous row.
/// </summary>
public class CoinsManager : MonoBehaviour {

    public GameObject coins;        //Coin prefab
    static float position_x = 0.7f;            //Position of Coin
    float position_y;                          //Position of Coin
    float previous_position_x;                //Previsous position of Coin
    static float coins_position;                //Position of Single Coin


    void Awake()                                //Assing all values at just before app start.
    {
        coins_position = -33.0f;                //Assinging Position of Coin
        InvokeRepeating("Coins", 0.0f, 0.01f);  //Invoking Coins Method
        previous_position_x = 0.7f;
        position_x = 0.7f;
    }


    void Coins()                                 //Generation of Coins
    {
        // Spawns only once the pattern has advanced far enough; ChangePattern.position times -124
        // is compared to the next negative z.
        if (ChangePattern.position*(-124) <= coins_position)              //coins_position
        {
            // Rerolls until the lane differs from the last row, so no two consecutive rows share a
            // lane.
            while (previous_position_x == position_x)
            {
                // Gives lanes 0.7, 3.7 or 6.7 before the clamp below.
                position_x = Random.Range(0, 3) * 3.0f + 0.7f; //Coin Position Random with random() method
                if (position_x == 6.7f)
                {
                    // The far lane is placed at 6.5 instead of 6.7.
                    position_x = 6.5f;
                }
            }

        GameObject Cloned = (GameObject)Instantiate(coins); //Create Coin
        Cloned.transform.position = new Vector3(position_x, Cloned.transform.position.y, coins_position); //assigning Current Dynamic Position
        Destroy(Cloned, 50); //Destroy Coin after 50 seconds

        // Next row goes 10 units further along negative z, e.g. -33, -43, -53.
        coins_position -= 10f;                      //Decreasing Coin Position
        previous_position_x = position_x;
        }
    }
}
