/*
 * Handles the login screen. A stored valid name logs in straight away in Awake; otherwise Return
 * or the controller menu button checks the typed name, stores it and logs in. Login goes to the
 * main menu when any highscore file exists, and to the help screen otherwise.
 */
using System;
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginMenu : MonoBehaviour {
    public static string USERPREFID = "Username";
    public Text UserInput;
    private GameObject _reminder;
    readonly HighscoreFile highscoreFile = new HighscoreFile();

    void Awake()
    {
        // Each visit to the login screen turns zombie mode off for the next game.
        PlayerPrefs.SetInt("ZombieMode", 0);
	    _reminder = GameObject.Find("Reminder");
        _reminder.SetActive(false);
	    string id = PlayerPrefs.GetString(USERPREFID);
        if (!string.IsNullOrEmpty(id) && isValidUserId(id))
        {
            login();
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return) || InputManager.ActiveDevice.MenuWasPressed)
        {
            BtnLogin();
        }
    }

    public void BtnLogin()
    {
        // Button sound
        FindObjectOfType<UIClick>().DoClick();

        string id = UserInput.text;
        if(!isValidUserId(id))
        {
            _reminder.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetString(USERPREFID, id);
            login();
        }
    }

    private void login()
    {
        if (File.Exists(highscoreFile.LocalFilenameEasy) || File.Exists(highscoreFile.LocalFilenameHard) || File.Exists(highscoreFile.LocalFilenameNormal))
        {
            SceneManager.LoadScene("Menu");
        }
        else
        {
            SceneManager.LoadScene("Help");
        }
    }

    bool isValidUserId(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        // Names become name;score lines in the highscore file, so a semicolon or a line break
        // would split or break a row.
        if (name.Contains(";")
            || name.Contains("\n") || name.Contains("\r")
            || name.Contains(Environment.NewLine))
        {
            return false;
        }
        return true;
    }
}
