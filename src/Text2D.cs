using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script for all in my project 2D texts.
/// </summary>

[RequireComponent(typeof(Text))]
public class Text2D : MonoBehaviour
{
    private Text _text;
    public float LifeTime = 3f;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // RequireComponent guarantees a Text here, so _text is never null in Move.
        _text = GetComponent<Text>();
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        StartCoroutine(Move());
    }

    /// <summary>
    /// Function to move text UP and decrease alpha.
    /// </summary>
    IEnumerator Move()
    {
        float timer = 0f;
        while (timer <= LifeTime)
        {
            timer += Time.deltaTime;
            // The elapsed fraction: with LifeTime 3 and timer 1.5 it is 0.5, so alpha becomes 0.5.
            float value = timer / LifeTime;

            transform.position += transform.up;
            Color color = _text.color;
            color.a = 1f - value;
            _text.color = color;

            yield return null;
        }
        Destroy(gameObject);
    }
}
