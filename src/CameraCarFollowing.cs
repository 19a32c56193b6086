/*
 * Each frame puts the camera DistanceFromObject behind the target on both x and z, keeping its own
 * height.
 */
using UnityEngine;

public class CameraCarFollowing : MonoBehaviour {
    public Transform ObjectToFollow;
    public float DistanceFromObject;

    void Update () {
	    transform.position = new Vector3(ObjectToFollow.position.x - DistanceFromObject, transform.position.y, ObjectToFollow.position.z - DistanceFromObject);
    }
}
