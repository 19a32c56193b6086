using UnityEngine;

/// <summary>
/// Script for simple sounds of UI components.
/// </summary>
public class UIClick : MonoBehaviour
{
    private AudioSource _audioSource;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Simple function for play sound.
    /// </summary>
    public void DoClick()
    {
        // The AudioSource, looked up once in Awake, is optional; without one DoClick does nothing.
        if (_audioSource != null)
        {
            _audioSource.Play();
        }
    }
}
