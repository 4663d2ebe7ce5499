/*
 * Start runs as a coroutine that loads the SnowBoard scene in the background and logs once the
 * load finishes.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour {

    // Use this for initialization
    IEnumerator Start()
    {
        yield return Application.LoadLevelAsync("SnowBoard");
        Debug.Log("Loading complete");
    }
}
