/*
 * Shows the flare object for one second and then hides it again, using a coroutine started by
 * FlareOn.
 */
using UnityEngine;
using System.Collections;

public class FlareHandling : MonoBehaviour {

    public GameObject flare;

    void Start()
    {
        flare.SetActive(false);
    }

	public void FlareOn ()
    {
        flare.SetActive(true);
        StartCoroutine(flareWait());
        Debug.Log("jhjhj");
    }

    IEnumerator flareWait()
    {
        Debug.Log("1 FLARE");
        // WaitForSeconds counts scaled time, so the flare stays on while Time.timeScale is 0.
        yield return new WaitForSeconds(1f);
        Debug.Log("2 FLARE");
        flare.SetActive(false);
        Debug.Log("3 FLARE");
    }
}
