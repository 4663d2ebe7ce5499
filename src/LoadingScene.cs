using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the game scene asynchronously behind this loading screen.
/// </summary>
public class LoadingScene : MonoBehaviour {

    // Use this for initialization
    IEnumerator Start()
    {
        AsyncOperation async = Application.LoadLevelAsync("SnowBoard");
        yield return async;
        Debug.Log("Loading complete");
    }
}
