/*
 * Holds a point value and draws its box, sized by the object's scale, in the editor.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
    public int Points = 100;

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(transform.position, transform.localScale);
    }
}
