/*
 * Fades a white-tinted sprite in over FadeTimer seconds, then out over the same time, and then
 * loads NextScene if one is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Fader : MonoBehaviour {
    public string NextScene;
    public float FadeTimer = 3.0f;

    private SpriteRenderer imageSpriteRenderer;

    void Start () {
        imageSpriteRenderer = GetComponent<SpriteRenderer>();
        // Starts fully transparent so the fade-in begins invisible.
        imageSpriteRenderer.color = new Color(1, 1, 1, 0);
        StartCoroutine(FadeIn());
    }
	
    void Update() {
	 
    }

	IEnumerator FadeIn()
    {
        float timer = 0.0f;
        while (timer <= FadeTimer) {
            timer += Time.deltaTime;
            // With FadeTimer 3, alpha reaches 1 after three seconds.
            float alpha = timer / FadeTimer;
            imageSpriteRenderer.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut() {
        float timer = 0.0f;
        while (timer <= FadeTimer) {
            timer += Time.deltaTime;
            // On the last frame timer can pass FadeTimer, leaving alpha slightly below zero.
            imageSpriteRenderer.color = new Color(1, 1, 1, 1 - timer / FadeTimer);
            yield return null;
        }

        // With no NextScene the object stays, faded out, in the current scene.
        if (!string.IsNullOrEmpty(NextScene)) {
            SceneManager.LoadScene(NextScene);
        }
    }
}
