using UnityEngine;

/// <summary>
/// Moves forward 5 units per second while spinning sphere 90 degrees per second.
/// </summary>
public class SphereMovement : MonoBehaviour {
    
    public GameObject sphere;

	// Update is called once per frame
	private void Update () {

		transform.Translate(Vector3.forward * 5 * Time.deltaTime);
        sphere.transform.Rotate(Vector3.forward, 90 * Time.deltaTime);
	}
}
