/*
 * Handles one pickup: when its trigger meets a collider tagged Finish it plays the collect sound,
 * shows the flare, adds one to the static score shown in the Score_img text, and deactivates its
 * own object so it cannot count twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
    /// <summary>
    /// Static so EventHandling can read it at game over; PlayerMove.Awake sets it to 0.
    /// </summary>
    public static int player_socre;
    Text score_status;

    AudioSource audio_source;
    public AudioClip coin_collect_sound;
    public GameObject flare;

    public void Start()
    {
        flare.SetActive(false);
        score_status = GameObject.Find("Score_img").GetComponentInChildren<Text>();
        audio_source = GameObject.Find("Hurdle_Pattern").GetComponent<AudioSource>();
    }
    
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Finish")
        {
            audio_source.PlayOneShot(coin_collect_sound);
            flare.SetActive(true);
            player_socre++;
            Debug.Log(player_socre);
            score_status.text = "" + player_socre;
            gameObject.SetActive(false);
        }
    }
}
