/*
 * Finds the player car at Start. Each frame it aims at the car and moves a Time.deltaTime fraction
 * of the way toward the point above it, keeping its own height.
 */
using UnityEngine;

public class HelicopterCamera : MonoBehaviour {
    private PlayerCar _playerCar;

    void Start() {
        _playerCar = FindObjectOfType<PlayerCar>();
    }

    void Update() {        
        var newpos = new Vector3(_playerCar.transform.position.x, transform.position.y, _playerCar.transform.position.z);
        transform.LookAt(_playerCar.transform);
        // At 60 fps the camera covers about a sixtieth of the remaining distance per frame, so it
        // trails behind the car.
        transform.position = Vector3.Lerp(transform.position, newpos, Time.deltaTime);
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position, transform.localScale);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward);
    }
}
