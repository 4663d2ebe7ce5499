/*
 * When a collider tagged Finish enters this trigger, calls ChangePatche on the ChangePattern
 * component found on the Pattern object during Start.
 */
using UnityEngine;

public class PatchesPosition : MonoBehaviour {

    ChangePattern cp;

    void Start()
    {
        cp = GameObject.Find("Pattern").GetComponent<ChangePattern>();
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Finish")
        {
            cp.ChangePatche();
        }
        
    }
}
