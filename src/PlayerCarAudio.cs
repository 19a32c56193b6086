/*
 * Plays the player car's sounds. Each frame it sets the engine loop's volume from the current
 * speed and starts or stops a looping tire squeak while the car slides. One-shot clips play
 * through the object's own AudioSource, while the engine and tires use their own assigned sources.
 * StartEngine chains the door-open, door-close and engine-start clips one after another by waiting
 * out each clip's length.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PlayerCarMovement))]
public class PlayerCarAudio : MonoBehaviour
{
    public AudioClip EngineStart;
    public AudioClip EngineSound;
    public AudioClip DoorOpen;
    public AudioClip DoorClose;
    public AudioClip Explosion;
    public AudioClip Loot;
    public AudioClip Gore;

    public AudioSource EngineSource;
    public AudioSource TiresSource;


    private PlayerCarMovement _carMovement;

    private void Awake()
	{
        _carMovement = GetComponent<PlayerCarMovement>();
    }

    // Update is called once per frame
    private void Update()
	{
		// Full engine volume only above the forced speed, that is while accelerating; otherwise
		// 0.7.
		if(_carMovement.Speed > _carMovement.ForcedSpeed)
		{
			SetEngineVolume(1.0f);
		}
		else
		{
			SetEngineVolume(0.7f);
		}
	    
	    if(_carMovement.IsSliding)
		{
			PlayTireSqueaking();
		}
		else
        {
            StopTireSqueaking();
        }
	}

    public void CollectLoot()
    {
        StartCoroutine(PlayAudioClip(Loot));
    }

    public void PlayGore()
    {
        StartCoroutine(PlayAudioClip(Gore));
    }

	public void PlayTireSqueaking()
	{
	    // The isPlaying check lets this be called every frame without restarting the clip from the
	    // beginning.
	    if( !TiresSource.isPlaying)
		{
			TiresSource.Play();
		}
	}

	public void StopTireSqueaking()
	{
		TiresSource.Stop();
	}

    public void StartEngine()
    {
        StartCoroutine(PlayAudioClip(DoorOpen, DoorClose, EngineStart));
    }

	public void RunEngine()
    {
        EngineSource.Play();
    }
	
	public void StopEngine()
    {
        EngineSource.Stop();
    }

	public void SetEngineVolume(float vol)
    {
        EngineSource.volume = vol;
    }

	public void Explode()
	{
		StartCoroutine(PlayAudioClip(Explosion));
	}

	/// <summary>
	/// All one-shot clips share the one AudioSource found by GetComponent, so starting a new clip
	/// replaces whatever it was playing. The wait matters only to the chained overloads, which
	/// start the next clip after it.
	/// </summary>
	private IEnumerator PlayAudioClip(AudioClip clip)
	{
	    AudioSource audio = GetComponent<AudioSource>();
		audio.clip = clip;
		audio.Play();
		yield return new WaitForSeconds(audio.clip.length);
	}

    private IEnumerator PlayAudioClip(AudioClip clip, AudioClip clip2)
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = clip;
        audio.Play();
        yield return new WaitForSeconds(audio.clip.length);
        StartCoroutine(PlayAudioClip(clip2));
    }

    /// <summary>
    /// Plays three clips in sequence by handing the remaining two to the two-clip overload, which
    /// hands the last to the single-clip one. The whole sequence lasts the sum of the clip lengths.
    /// </summary>
    private IEnumerator PlayAudioClip(AudioClip clip, AudioClip clip2, AudioClip clip3)
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = clip;
        audio.Play();
        yield return new WaitForSeconds(audio.clip.length);
        StartCoroutine(PlayAudioClip(clip2, clip3));
    } 

}
