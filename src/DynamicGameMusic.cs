/*
 * Plays game music whose volume and distortion follow the game state. Start fades the volume from
 * silence to its Inspector value over 3 seconds, and EndMusic lowers it to 0.05 over 2 seconds.
 * Each cop added or removed changes a counter. The distortion target is that counter × 0.2,
 * clamped to [0, 0.85]: 3 cops give 0.6, while 5 give 1.0, clamped to 0.85. Every change starts a
 * new one-second coroutine that eases the filter toward the target.
 */
using System.Collections;
using UnityEngine;

public class DynamicGameMusic : MonoBehaviour {
    private AudioDistortionFilter _audioDistortionFilter;
    private AudioSource _audioSource;

    private float _initialVolume;
    private float _distortionChangeTimer = 1;
    private float _minDistortionLevel;
    private float _maxDistortionLevel = 0.85f;
    private float _distortionlevelSteps = 0.2f;

    private int _numberOfCops;

    void Awake () {
        _audioSource = GetComponent<AudioSource>();
        _initialVolume = _audioSource.volume;
        // Remembers the configured volume and starts muted so startMusic can fade in from silence.
        _audioSource.volume = 0;

        _audioDistortionFilter = GetComponent<AudioDistortionFilter>();
    }
    
    void Start () {
        StartCoroutine(startMusic());
    }

    public void EndMusic()
    {
        StartCoroutine(endMusic());
    }

    public void IncreaseDistortion()
    {
        _numberOfCops++;
        updateDistortionFilter();
    }

    public void DecreaseDistortion()
    {
        _numberOfCops--;
        updateDistortionFilter();
    }

    public void ResetDistortion()
    {
        _numberOfCops = 0;
        updateDistortionFilter();
    }

    void updateDistortionFilter()
    {
	    // _minDistortionLevel is 0, so a count that goes negative still yields no distortion.
	    float distortion = Mathf.Clamp(_numberOfCops * _distortionlevelSteps, _minDistortionLevel, _maxDistortionLevel);
	    StartCoroutine(changeDistortion(distortion));
    }

    #region Coroutines

    IEnumerator startMusic()
    {
        _audioSource.Play();

        float timer = 0.0f;
        float increaseTimer = 3.0f;

        while (timer <= increaseTimer) {
            timer += Time.deltaTime;
            // The last frame can push val past 1, which Lerp clamps.
            float val = timer / increaseTimer;
            _audioSource.volume = Mathf.Lerp(0, _initialVolume, val);
            yield return null;
        }
    }

    IEnumerator endMusic() {
        float timer = 0.0f;
        float decreaseTimer = 2.0f;

        while (timer <= decreaseTimer) {
            timer += Time.deltaTime;
            float val = timer / decreaseTimer;
            // Starts from the full initial volume, not the current one.
            _audioSource.volume = Mathf.Lerp(_initialVolume, 0.05f, val);
            yield return null;
        }
    }

	IEnumerator changeDistortion(float target)
	{
		float timer = 0.0f;

		while (timer <= _distortionChangeTimer) {
			timer += Time.deltaTime;
			float val = timer / _distortionChangeTimer;
			// Lerps from the current level each frame, so the filter eases toward target rather
			// than moving linearly. Overlapping runs each pull toward their own target.
			_audioDistortionFilter.distortionLevel = Mathf.Lerp(_audioDistortionFilter.distortionLevel, target, val);
			yield return null;
		}
	}

    #endregion


}
