/*
 * Shows a smoothed frame time and frame rate in the top-left corner. Update keeps an exponential
 * moving average of Time.deltaTime, and OnGUI draws it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FPSCounter : MonoBehaviour {
	// Update is called once per frame
	void Update () {
        // Each frame moves the average 10% toward the latest delta, which smooths out single-frame
        // spikes.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
	}

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(10, 10, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Integer maths: a 1080-pixel screen gives 21-pixel text.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.white;
        float msec = _deltaTime * 1000.0f;
        float fps = 1.0f / _deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }

    private float _deltaTime;
}
