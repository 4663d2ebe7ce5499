using UnityEngine;

/// <summary>
/// Keeps the course endless: the patches lie end to end along negative z, 124 units each, and the
/// one the rider has left behind moves to the far end.
/// </summary>
public class ChangePattern : MonoBehaviour {

    public GameObject[] patches;    //Patches of the course, the first at z 0
    public static int position;     //Number of patches laid; the spawners go as far as position * -124
    int oldest;                     //Patch left behind, the next to move

    void Awake()
    {
        // Static, so it is reset here, since it outlasts a scene load.
        position = patches.Length;
        oldest = 0;
    }

    public void ChangePatche()
    {
        Transform patch = patches[oldest].transform;
        patch.position = new Vector3(patch.position.x, patch.position.y, position * (-124));
        position++;
        oldest = (oldest + 1) % patches.Length;
    }
}
