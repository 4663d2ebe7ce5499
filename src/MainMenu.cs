/*
 * Drives the main menu: on Start it shows either the rate-us prompt, when EventHandling.rate_us is
 * set, or the menu buttons and a blinking high score. Each frame Update applies the exit dialog
 * state, set by Escape and cleared by exitNoBtn, and runs the blink timer while check is set.
 * YesRate and DismissRate close the prompt and bring the menu back; YesRate also stores 6 under
 * Rate_Us and clears the flag so the prompt stops appearing.
 */
using UnityEngine;
using UnityEngine.UI;                       //To acces UIs
using  UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour {

    
    public GameObject high_score;

    public GameObject rate_us_dialogue;

    public Text score;
    /// <summary>
    /// check turns the high-score blink on, and my_time is its countdown in seconds.
    /// </summary>
    bool check;
    public float my_time;

    /// <summary>
    /// Set by Escape and kept until exitNoBtn; while it is set, Update hides the menu and stops the
    /// blink every frame.
    /// </summary>
    bool is_exit;
    public GameObject exit_dialogue;

	public GameObject[] menu_buttons;

    // Use this for initialization
    void Start ()
    {
        exit_dialogue.SetActive(false);
        if (EventHandling.rate_us )
        {
            rate_us_dialogue.SetActive(true);
            exit_dialogue.SetActive(false);
            high_score.SetActive(false);
            for (int i = 0; i < menu_buttons.Length; i++ )
            {
                menu_buttons[i].SetActive(false);
            }
            check = false;
        }
        else
        {
			for (int i = 0; i < menu_buttons.Length; i++)
			{
				menu_buttons[i].SetActive(true);
			}
            rate_us_dialogue.SetActive(false);
            exit_dialogue.SetActive(false);
            high_score.SetActive(false);
            if(PlayerPrefs.GetInt("HighScore") > 0)
            {
                high_score.SetActive(true);
                check = true;
                score.text = "" + PlayerPrefs.GetInt("HighScore");
                my_time = 1;
            }
        }
	}

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
           is_exit = true;
        }

        if (is_exit)
        {
            exit_dialogue.SetActive(true);
            high_score.SetActive(false);
			for (int i = 0; i < menu_buttons.Length; i++)
			{
				menu_buttons[i].SetActive(false);
			}
            check = false;
        }
        else
        {
			// The loop condition ends the loop at once while the rate prompt is visible, so the
			// buttons stay hidden behind it.
			for (int i = 0; i < menu_buttons.Length && !rate_us_dialogue.activeSelf; i++)
			{
				menu_buttons[i].SetActive(true);
			}
            exit_dialogue.SetActive(false);
            if (PlayerPrefs.GetInt("HighScore") > 0 && !rate_us_dialogue.activeSelf)
            {
                high_score.SetActive(true);
                check = true;
            }

        }

        // Blink cycle: my_time starts at 1, the score shows while it is above 0.5, hides between
        // 0.5 and 0, and is reset to 1 once below 0, giving about one blink per second. The exact
        // values 0.5 and 0 match no branch and leave the state as it is.
        if (check)
        {
            my_time -= Time.deltaTime ;
            if (my_time > 0.5f)
            {
                high_score.SetActive(true);
            }
            else if (my_time < 0.5 && my_time > 0)
            {
                high_score.SetActive(false);
            }
            else if (my_time < 0)
            {
                my_time = 1;
            }
        }
        
    }
    public void YesRate()
    {
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
        rate_us_dialogue.SetActive(false);
        exit_dialogue.SetActive(false);
		for (int i = 0; i < menu_buttons.Length; i++)
		{
			menu_buttons[i].SetActive(true);
		}
        if (PlayerPrefs.GetInt("HighScore") > 0)
        {
            high_score.SetActive(true);
            check = true;
            score.text = "" + PlayerPrefs.GetInt("HighScore");
            my_time = 1;
        }
        PlayerPrefs.SetInt("Rate_Us", 6);
        EventHandling.rate_us = false;
    }

    /// <summary>
    /// Unlike YesRate, this leaves the stored Rate_Us count and EventHandling.rate_us unchanged.
    /// </summary>
    public void DismissRate()
    {
        rate_us_dialogue.SetActive(false);
        exit_dialogue.SetActive(false);
		for (int i = 0; i < menu_buttons.Length; i++)
		{
			menu_buttons[i].SetActive(true);
		}
        if (PlayerPrefs.GetInt("HighScore") > 0)
        {
            high_score.SetActive(true);
            check = true;
            score.text = "" + PlayerPrefs.GetInt("HighScore");
            my_time = 1;
        }
    }

    public void Play()
    {
        Application.LoadLevel("LoadingScene");
    }

    public void MoreApp()
    {
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }

    public void FeedBack()
    { }

    public void exitNoBtn()
    {
        is_exit = false;
    }

    public void exitYesBtn()
    {
        Application.Quit();
    }
}
