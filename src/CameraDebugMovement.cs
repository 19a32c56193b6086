/*
 * Lets the main camera be panned by dragging with the left mouse button or moved with the arrow
 * keys. On the first pressed frame the cursor's world point becomes Origin. On each frame of the
 * drag the camera is placed at Origin minus the cursor's offset from the camera, at a fixed height
 * of 100. Arrow keys shift it one world unit per frame, whatever the frame time.
 */
using UnityEngine;

public class CameraDebugMovement : MonoBehaviour {
    private Vector3 Origin;
    private Vector3 Difference;
    private bool Drag = false;
    private Camera cam;
    // Use this for initialization
    void Start() {
        cam = Camera.main;
    }

    void LateUpdate() {
        if (Input.GetMouseButton(0)) {
            // Difference is the cursor's world offset from the camera, recomputed each frame while
            // the button is held.
            Difference = (Camera.main.ScreenToWorldPoint(Input.mousePosition)) - Camera.main.transform.position;
            if (Drag == false) {
                Drag = true;
                // Captured only once per press, so the drag stays anchored to where the button
                // went down.
                Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }
        else {
            Drag = false;
        }

        if (Drag == true) {
            Vector3 pos = Origin - Difference;
            Camera.main.transform.position = new Vector3(pos.x, 100f, pos.z);
        }

        if (Input.GetKey(KeyCode.UpArrow)) {
            // One unit per frame, so the speed depends on the frame rate.
            this.cam.transform.position = this.cam.transform.position + Vector3.forward;
        }
        if (Input.GetKey(KeyCode.DownArrow)) {
            this.cam.transform.position = this.cam.transform.position + Vector3.back;
        }
        if (Input.GetKey(KeyCode.LeftArrow)) {
            this.cam.transform.position = this.cam.transform.position + Vector3.left;
        }
        if (Input.GetKey(KeyCode.RightArrow)) {
            this.cam.transform.position = this.cam.transform.position + Vector3.right;
        }
    }
}
