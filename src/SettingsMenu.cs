/*
 * Settings menu that stores the visual quality level and an audio on/off flag in PlayerPrefs and
 * applies each change at once. It shows the current choice by giving the selected button's normal
 * colour a higher alpha. The static getters supply defaults of quality 4 and audio on, and other
 * scripts read them too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{

    /// <summary>
    /// PlayerPrefs keys shared with the static getters.
    /// </summary>
    public static string KEY_AUDIO = "SettingsAudio";
    public static string KEY_VFX = "SettingsVFX";

    public Button VFXLow;
    public Button VFXMed;
    public Button VFXHigh;

    public Button AudioOn;
    public Button AudioOff;

    private Color _initialColor = new Color(1, 1, 1, 0.2f);
    private Color _selectedColor = new Color(255, 255, 255, 0.4f);

    private void Awake()
    {
        refreshButtons();
    }

    private void refreshButtons()
    {
        refreshVFXButtons();
        refreshAudioButtons();
    }

    public void ButtonVFX(int detail)
    {
        // The value is stored and then read back, so the applied quality level is exactly the
        // stored one.
        PlayerPrefs.SetInt(KEY_VFX, detail);
        QualitySettings.SetQualityLevel(GetVFXSetting());
        refreshVFXButtons();
    }

    public void ButtonAudio(bool active)
    {
        if (active)
        {
            PlayerPrefs.SetInt(KEY_AUDIO, 1);
        }
        else
        {
            PlayerPrefs.SetInt(KEY_AUDIO, 0);
        }

        // Enables or disables every active AudioSource at that moment to match the stored flag.
        if (!GetAudioSetting())
        {
            var audioSources = FindObjectsOfType<AudioSource>();
            foreach (var audioSource in audioSources)
            {
                audioSource.enabled = false;
            }
        }
        else
        {
            var audioSources = FindObjectsOfType<AudioSource>();
            foreach (var audioSource in audioSources)
            {
                audioSource.enabled = true;
            }
        }
        refreshAudioButtons();
    }

    public void ButtonMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public static int GetVFXSetting()
    {
        return PlayerPrefs.GetInt(KEY_VFX, 4); // default medium quality
    }

    public static bool GetAudioSetting()
    {
        // Any positive stored value means on; a missing key counts as on.
        return PlayerPrefs.GetInt(KEY_AUDIO, 1) > 0;
    }

    private void refreshVFXButtons()
    {
        int setting = GetVFXSetting();

        // Only levels 3, 4 and 5 have buttons; any other value leaves the highlighting as it was.
        switch(setting)
        {
            case 3:
                activateButton(VFXLow);
                disableButton(VFXMed);
                disableButton(VFXHigh);
                break;
            case 4:
                disableButton(VFXLow);
                activateButton(VFXMed);
                disableButton(VFXHigh);
                break;
            case 5:
                disableButton(VFXLow);
                disableButton(VFXMed);
                activateButton(VFXHigh);
                break;
            default:
                break;
        }
    }

    private void refreshAudioButtons()
    {
        if(GetAudioSetting())
        {
            activateButton(AudioOn);
            disableButton(AudioOff);
        }
        else
        {
            disableButton(AudioOn);
            activateButton(AudioOff);
        }
    }

    private void activateButton(Button btn)
    {
        setButtonColor(btn, _selectedColor);
    }

    private void disableButton(Button btn)
    {
        setButtonColor(btn, _initialColor);
    }

    /// <summary>
    /// ColorBlock is a struct, so a copy is changed and assigned back to the button.
    /// </summary>
    private void setButtonColor(Button btn, Color color)
    {
        ColorBlock cb;

        cb = btn.colors;
        cb.normalColor = color;
        btn.colors = cb;
    }

}
