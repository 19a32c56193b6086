using UnityEngine;

public class HelicopterCamera : MonoBehaviour {
    private PlayerCar _playcerCar;

    void Start() {
        // A PlayerCar must exist at Start. It is looked up only once.
        _playcerCar = FindObjectOfType<PlayerCar>();
    }

    void Update() {        
        var newpos = new Vector3(_playcerCar.transform.position.x, transform.position.y, _playcerCar.transform.position.z);
        transform.LookAt(_playcerCar.transform);
        // Lerp by deltaTime closes a fraction of the gap each frame, so the camera trails the car
        // at a fixed height.
        transform.position = Vector3.Lerp(transform.position, newpos, Time.deltaTime);
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position, transform.localScale);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward);
    }
}
