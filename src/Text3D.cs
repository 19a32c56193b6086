using System.Collections;
using UnityEngine;

/// <summary>
/// Temparary object, move up and after time destroy it.
/// </summary>
public class Text3D : MonoBehaviour
{
    public float LifeTime = 5f;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        StartCoroutine(Move());
    }

    /// <summary>
    /// Move object and destroy it.
    /// </summary>
    IEnumerator Move()
    {
        float timer = 0f;
        while (timer <= LifeTime)
        {
            timer += Time.deltaTime;
            // The step grows with the elapsed fraction: with LifeTime 5 and timer 2.5 the object
            // moves half of transform.up.
            float value = timer / LifeTime;
            transform.position += transform.up * value;
            yield return null;
        }
        Destroy(gameObject);
    }
}
