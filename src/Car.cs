/*
 * Holds a short-lived blink flag. Any assignment to IsBlinking sets it true and starts a Blink
 * coroutine, which clears it once just over one second has passed.
 */
using System.Collections;
using UnityEngine;

public class Car : MonoBehaviour {

    private bool _isBlinking;
    public bool IsBlinking
    {
        get { return _isBlinking; }
        set
        {
            _isBlinking = true;
            StartCoroutine(Blink());
        }
    }

    private IEnumerator Blink()
    {
        float timer = 0.0f;
        float blinkTime = 1.0f;

        while (timer <= blinkTime)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        _isBlinking = false;
    }
}
