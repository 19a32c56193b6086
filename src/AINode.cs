/*
 * Marks a point in a crossing and lists local directions that cars entering its trigger pick from.
 * The directions are rotated by the node's transform. ParentCrossingID is the instance ID of the
 * Crossing found on the node or its parents, or 0 when there is none.
 */
using UnityEngine;

public class AINode : MonoBehaviour {
    public Vector3[] Directions;

    public bool IsCrossing = true;

    private Crossing parentCrossing;

    public Crossing ParentCrossing {
        get { return parentCrossing; }
    }

    public int ParentCrossingID {
        get { return parentCrossing == null ? 0 : parentCrossing.GetInstanceID(); }
    }

    void Awake() {
        // Resolved once, so the result is fixed by the hierarchy at Awake.
        parentCrossing = GetComponentInParent<Crossing>();
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.5f);

        foreach (Vector3 dir in Directions) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, transform.position + (TransformedDirection(dir) * 5));
        }
    }

    public Vector3 TransformedDirection(Vector3 dir) {
        return transform.TransformDirection(dir);
    }
}
