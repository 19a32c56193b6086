/*
 * Applies display and audio settings at scene start. Awake caps the frame rate, enables vsync and,
 * if audio is switched off in the settings, disables every AudioSource found. Start fetches the
 * main camera's image effects and enables them by quality level: 5 is high, 4 is medium and any
 * other level turns them off. A stored zombie-mode preference turns on two colour filters. F6
 * toggles an FPS display.
 */
using Colorful;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class QualityHandler : MonoBehaviour
{
    private TiltShift ts;
    private ScreenSpaceAmbientOcclusion ssao;
    private FastVignette fv;
    private GameObject _fpsDisplay;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
        switchSound();
    }

    private void Start()
    {
        // The effect fields are filled only here, so UpdateSettings needs Start to have run first.
        ts = Camera.main.GetComponent<TiltShift>();
        fv = Camera.main.GetComponent<FastVignette>();
        ssao = Camera.main.GetComponent<ScreenSpaceAmbientOcclusion>();

        UpdateSettings();

        if(PlayerPrefs.GetInt("ZombieMode", 0) > 0)
        {
            Camera.main.GetComponent<PhotoFilter>().enabled = true;
            Camera.main.GetComponent<BrightnessContrastGamma>().enabled = true;            
        }
    }

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.F6))
        {
            debugView();
        }
    }

    public void UpdateSettings()
    {
        switch (QualitySettings.GetQualityLevel())
        {
            case 5:
                setHigh();
                break;
            case 4:
                setMed();
                break;
            default:
                setLow();
                break;
        }
    }

    private static void switchSound()
    {
        if(!SettingsMenu.GetAudioSetting())
        {
            // Only objects present and active at Awake are found; sources created later keep their
            // own state.
            var audioSources = FindObjectsOfType<AudioSource>();
            foreach (var audioSource in audioSources)
            {
                audioSource.enabled = false;
            }
        }
    }

    private void setHigh()
    {
        ssao.enabled = true;
        fv.enabled = true;
        ts.enabled = true;
        // High leaves the SSAO sample count as it is; only medium sets it.
        ts.quality = TiltShift.TiltShiftQuality.High;
    }

    private void setMed()
    {
        ts.enabled = true;
        fv.enabled = true;
        ssao.enabled = true;
        ts.quality = TiltShift.TiltShiftQuality.Normal;
        ssao.m_SampleCount = ScreenSpaceAmbientOcclusion.SSAOSamples.Medium;
    }

    private void setLow()
    {
        ssao.enabled = false;
        ts.enabled = false;
        fv.enabled = false;
    }

    private void debugView()
    {
        // The same key alternately creates the FPS display from Resources and destroys it.
        if (_fpsDisplay == null)
        {
            _fpsDisplay = Instantiate(Resources.Load<GameObject>("FPSDisplay"));
        }
        else
        {
            Destroy(_fpsDisplay);
        }
    }
}
