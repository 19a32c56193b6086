/*
 * Shows a logo splash: the sprite starts fully transparent, fades in over FadeTimer seconds, fades
 * out over the same time, then loads the Login scene. Alpha follows timer / FadeTimer, so with the
 * default 3 seconds it is half opaque after 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoStart : MonoBehaviour {
    public float FadeTimer = 3;
    SpriteRenderer imageSpriteRenderer;

	// Use this for initialization
	void Start ()
	{
        imageSpriteRenderer = GetComponent<SpriteRenderer>();
        imageSpriteRenderer.color = new Color(1, 1, 1, 0);
        StartCoroutine(FadeIn());
	}

    IEnumerator FadeIn()
    {
        float timer = 0.0f;
        while (timer <= FadeTimer)
        {
            timer += Time.deltaTime;
            float alpha = timer / FadeTimer;
            imageSpriteRenderer.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float timer = 0.0f;
        while (timer <= FadeTimer)
        {
            timer += Time.deltaTime;
            imageSpriteRenderer.color = new Color(1, 1, 1, 1 - timer / FadeTimer);
            yield return null;
        }

        SceneManager.LoadScene("Login");
    }

}
