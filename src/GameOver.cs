/*
 * Ends the run when the player touches this object, by solid collision or trigger alike. It plays
 * the hit sound, disables PlayerMove so input and forward motion stop, and calls
 * EventHandling.GameFinish, which freezes time and shows the game-over screen. The audio source
 * and the handler are both found on the Hurdle_Pattern object in Start.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
    PlayerMove player ;
    EventHandling game_finsh;

    AudioSource audio_source;
    public AudioClip collision_sound;

	// Use this for initialization
	void Start () {
        audio_source = GameObject.Find("Hurdle_Pattern").GetComponent<AudioSource>();
        game_finsh = GameObject.Find("Hurdle_Pattern").GetComponent<EventHandling>();
        player = GameObject.Find("Player1").GetComponent<PlayerMove>();
	}
	
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            audio_source.PlayOneShot(collision_sound);
            player.enabled = false;
            game_finsh.GameFinish();
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            audio_source.PlayOneShot(collision_sound);
            player.enabled = false;
            game_finsh.GameFinish();
        }
    }
}
