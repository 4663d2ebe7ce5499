/*
 * Runs the in-game UI: a first-run instruction panel, pause and resume, restart, return to the
 * menu, and the game-over screen that GameOver triggers on a hit. Freezing is done through
 * Time.timeScale, so every path that leaves a frozen state sets it back to 1. Game over also keeps
 * the high score in PlayerPrefs and counts finished games, raising the static rate_us flag that
 * MainMenu reads on its next Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventHandling : MonoBehaviour
{
    public GameObject pause_dialogue;
    public GameObject pause;
    public GameObject score;
    public GameObject game_over;
    public Text player_score;
    PlayerMove player;

    public GameObject instruction;

    public AudioSource audio_source1;
    public AudioSource audio_source2;
    public AudioClip game_over_sound;
    public static bool is_pause;
    public static bool rate_us;
    int count_rate_us;

    void Start()
    {
        instruction.SetActive(false);
        // GetInt returns 0 for a missing key, so only the first run shows the panel, with time
        // frozen until cancel is called.
        if(PlayerPrefs.GetInt("Instruction") == 0)
        {
            Time.timeScale = 0;
            instruction.SetActive(true);

            PlayerPrefs.SetInt("Instruction", 1);
        }
        else
        {
            Time.timeScale = 1;
        }
        pause_dialogue.SetActive(false);
        game_over.SetActive(false);
        player = GameObject.Find("Player1").GetComponent<PlayerMove>();
    }
    public void cancel()
    {
        instruction.SetActive(false);
        Time.timeScale = 1;
    }

    public void Pause()
    {
        pause_dialogue.SetActive(true);
        Time.timeScale = 0;
        pause.SetActive(false);
        score.SetActive(false);
        // Disabling PlayerMove stops its Update, so swipes and buttons cannot move the player
        // while paused.
        player.enabled = false;
    }
    public void Restart()
    {
        Time.timeScale = 1;
        Application.LoadLevel("SnowBoard");
    }
    public void Resume()
    {
        pause_dialogue.SetActive(false);
        pause.SetActive(true);
        score.SetActive(true);
        Time.timeScale = 1;
        player.enabled = true;
    }
    public void MainMenu()
    {
        // Time.timeScale persists across scene loads, so it is reset to 1 before leaving a frozen
        // game.
        Time.timeScale = 1;
        Application.LoadLevel("MainMenu");
        is_pause = true;
    }
    public void GameFinish()
    {
        audio_source1.Stop();
        if(Score.player_socre > PlayerPrefs.GetInt("HighScore"))
        {
           PlayerPrefs.SetInt("HighScore", Score.player_socre);
        }
        Time.timeScale = 0;
        player_score.text = "" + Score.player_socre;
        game_over.SetActive(true);
        pause.SetActive(false);
        score.SetActive(false);
        audio_source2.PlayOneShot(game_over_sound);

        // Counts finished games up to 4, and from the fifth finish on each game over sets rate_us
        // until YesRate stores 6; for example a stored 3 becomes 4 with no prompt, while a stored
        // 4 stays 4 and raises the prompt.
        count_rate_us = PlayerPrefs.GetInt("Rate_Us");
        Debug.Log(count_rate_us);            //Debuging
        if (count_rate_us < 4)
        {
            count_rate_us++;
            PlayerPrefs.SetInt("Rate_Us", count_rate_us);
            Debug.Log(count_rate_us);            //Debuging
        }
        else
        {
            if (count_rate_us != 6)
            {
                rate_us = true;
               
            }
        }
    }
}
