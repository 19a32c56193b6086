/*
 * Shows either the gamepad or the keyboard rules: with no InControl devices the gamepad rules are
 * hidden, otherwise the keyboard rules. The menu button plays the click sound and loads the Menu
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpMenu : MonoBehaviour {
    private GameObject gamepadRules;
    private GameObject keyboardRules;
    
	void Awake () {
        gamepadRules = GameObject.Find("RulesGamepad");
        keyboardRules = GameObject.Find("RulesKeyboard");
        if (InControl.InputManager.Devices.Count == 0) {
            gamepadRules.SetActive(false);
        }
        else {
            keyboardRules.SetActive(false);
        }
    }	

    public void ButtonMenu()
    {
        FindObjectOfType<UIClick>().DoClick();
        SceneManager.LoadScene("Menu");

    }
}
