/*
 * Scene buttons for the game-over screen; each resets Time.timeScale to 1 first, since a frozen
 * value carries into the loaded scene.
 */
using UnityEngine;

public class GameOverStatus : MonoBehaviour {
	static int count;

	// Use this for initialization
	void Start () {
		count=0;
	}

    public void Restart()
    {
        Time.timeScale = 1;
        Application.LoadLevel("SnowBoard");
    }

    public void Menu()
    {
        Time.timeScale = 1;
        Application.LoadLevel("MainMenu");
    }
}
