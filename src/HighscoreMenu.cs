/*
 * Builds the highscore table for one difficulty level after a game. It picks a file name, a label
 * and a default list from the stored difficulty. It then decrypts and parses the file, merges in
 * the current user's score, sorts, rewrites the file encrypted and shows the top rows. A score
 * above the previous top, or exactly 666, turns on zombie mode for the next game and adds camera
 * effects. Left and right input reload the scene with the neighbouring difficulty, but only after
 * a one-second delay that Start sets up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Colorful;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HighscoreMenu : MonoBehaviour {

    private int _playerScore;
    private Text _scoreTableText;
    private Text _title;
    private AudioSource _audioSource;
    private int _currentDifficultyLevel;
    private string _currentDifficultyLevelName;
    private string _highscoreFileName;
    private readonly HighscoreFile _highscoreFile = new HighscoreFile();
    private List<HighscoreEntry> _defaultList;
    private int _maxEntries = 10;
    private bool _allowNextScore;

    /// <summary>
    /// Name used to find and mark the player's row; when no login name is stored it falls back to
    /// the operating-system account name.
    /// </summary>
    string _userID
    {
        get { return PlayerPrefs.GetString(LoginMenu.USERPREFID, System.Environment.UserName); }
    }

    public bool InputIsTurningLeft {
        get { return Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow) || InputManager.ActiveDevice.DPadLeft.IsPressed; }
    }

    public bool InputIsTurningRight {
        get { return Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow) || InputManager.ActiveDevice.DPadRight.IsPressed; }
    }

    void Awake()
    {
        _scoreTableText = GameObject.Find("Table").GetComponent<Text>();
        _audioSource = GameObject.Find("Table").GetComponent<AudioSource>();
        _playerScore = PlayerPrefs.GetInt("HighScore");
        // Defaults to 1 (Normal) when no difficulty was stored; a value outside 0 to 2 matches no
        // case below and leaves the file name, label and default list null.
        _currentDifficultyLevel = PlayerPrefs.GetInt("DifficultyLevel", 1);
        _title = GameObject.Find("HighScoreUI").GetComponent<Text>();

        switch (_currentDifficultyLevel)
        {
            case 0:
                _highscoreFileName = _highscoreFile.LocalFilenameEasy;
                _currentDifficultyLevelName = "Training";
                _defaultList = getDefaultListEasy();
                break;
            case 1:
                _highscoreFileName = _highscoreFile.LocalFilenameNormal;
                _currentDifficultyLevelName = "Normal";
                _defaultList = getDefaultListNormal();
                break;
            case 2:
                _highscoreFileName = _highscoreFile.LocalFilenameHard;
                _currentDifficultyLevelName = "Hard";
                _defaultList = getDefaultListHard();
                break;
        }
    }


    // Use this for initialization
    void Start () {
        _scoreTableText.text = convertHighscoreTableToString(updateHighscoresLocal());
        _title.text += string.Format(" ({0})", _currentDifficultyLevelName);
        // Input stays ignored until freeMenu sets _allowNextScore; because ButtonLeft and
        // ButtonRight reload this scene, a held key would otherwise switch difficulty again on
        // every frame.
        StartCoroutine(freeMenu());
    }

    void Update()
    {
        if (InputIsTurningLeft && _allowNextScore)
        {
            ButtonLeft();
        }
        else if (InputIsTurningRight && _allowNextScore)
        {
            ButtonRight();
        }
    }

    public void ButtonLeft()
    {
        // The new scene's Awake reads the stored value back from PlayerPrefs.
        PlayerPrefs.SetInt("DifficultyLevel", getPreviousDifficultyLevel(_currentDifficultyLevel));
        SceneManager.LoadScene("Highscore");
    }

    public void ButtonRight()
    {
        PlayerPrefs.SetInt("DifficultyLevel", getNextDifficultyLevel(_currentDifficultyLevel));
        SceneManager.LoadScene("Highscore");
    }

    public void ButtonBack()
    {
        FindObjectOfType<UIClick>().DoClick();
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Steps backward with wrap-around: 1 gives 0, 2 gives 1, and 0 or any other value gives 2.
    /// </summary>
    private int getPreviousDifficultyLevel(int current)
    {
        switch (current)
        {
            case 1:
                return 0;
            case 2:
                return 1;
            default:
                return 2;
        }
    }

    /// <summary>
    /// Steps forward with wrap-around: 1 gives 2, 2 gives 0, and 0 or any other value gives 1.
    /// </summary>
    private int getNextDifficultyLevel(int current)
    {
        switch (current)
        {
            case 1:
                return 2;
            case 2:
                return 0;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Called once from Start and returns the merged list in descending order. The file is kept
    /// encrypted on disk, so it is decrypted in place before reading and encrypted again by
    /// createLocalFile.
    /// </summary>
    private List<HighscoreEntry> updateHighscoresLocal()
    {
        var highscoreList = new List<HighscoreEntry>();
        bool readFailed = false;
        try
        {
            // Create HighscoreFile if it doesn't exist
            if (!File.Exists(_highscoreFileName))
            {
                // Seeds a missing file with the default list, already encrypted, so the decrypt
                // step below always receives encrypted text.
                createLocalFile(_defaultList);
            }

            decryptFile();

            // Read current highscore file
            string[] lines = File.ReadAllLines(_highscoreFileName);

            // Convert highscore file to highscore list
            foreach (string line in lines)
            {
                string[] entry = line.Split(';');
                // Lines that don't split into exactly two fields are skipped; a non-numeric score
                // makes int.Parse throw, which fails the whole read.
                if (entry.Length == 2)
                {
                    highscoreList.Add(new HighscoreEntry(entry[0], int.Parse(entry[1])));
                }
            }
        }
        catch (Exception ex)
        {
            // The error text becomes one visible row with score 0, and readFailed stops the file
            // from being overwritten below.
            highscoreList.Add(new HighscoreEntry("Error " + ex.Message, 0));
            readFailed = true;
        }

        // Top score before the player's score goes in
        int topScore = highscoreList.Count > 0 ? highscoreList[0].Score : 0;

        // Try to find user
        HighscoreEntry user = highscoreList.Find(r => r.Name.Equals(_userID));

        // Create new local user
        if (user == null)
        {
            // A user who is not yet in the file is appended with this game's score.
            highscoreList.Add(new HighscoreEntry(_userID, _playerScore));
        }
        else if (user.Score < _playerScore) // User new high score found
        {
            // An existing user keeps the higher score, so a stored 8000 and a new 6000 stays 8000.
            user.Score = _playerScore;
        }

        // Sort highscores DESC
        highscoreList.Sort((c1, c2) => c2.Score.CompareTo(c1.Score));

        // Update local highscore file, unless it could not be read
        if (!readFailed)
        {
            // Writing the sorted list back keeps the file in descending order, which the next run
            // relies on when it takes topScore from the first row.
            createLocalFile(highscoreList);
        }

        // With the Normal default list the top score is 50000, so 50001 or more turns zombie mode
        // on. Level's Awake reads the ZombieMode flag in the next game, and LoginMenu resets it.
        if (_playerScore == 666 || _playerScore > topScore)
        {
            PlayerPrefs.SetInt("ZombieMode", 1);
            Camera.main.GetComponent<PhotoFilter>().enabled = true;
            Camera.main.GetComponent<BrightnessContrastGamma>().enabled = true;
            _audioSource.Play();
        }

        return highscoreList;
    }

    /// <summary>
    /// Builds rich text of at most _maxEntries rows, each joining name and score with dots to a
    /// total of 30 characters.
    /// </summary>
    string convertHighscoreTableToString(List<HighscoreEntry> list)
    {
        string text = string.Empty;

        int counter = 0;
        foreach (var entry in list)
        {
            if (counter >= _maxEntries)
            {
                break;
            }
            // A 3-character name and the score 5000 give 30 - 3 - 4 = 23 dots. When name and score
            // already exceed 30 characters, dots is negative and no dots are added.
            int dots = 30 - entry.Name.Length - entry.Score.ToString().Length;
            string tempDots = string.Empty;
            for (int i = 0; i < dots; i++)
            {
                tempDots += ".";
            }
            if (entry.Name.Equals(_userID))
            {
                // The current user's row is wrapped in italic rich-text tags.
                text += string.Format("<i>{0}{1}{2}</i>\n", entry.Name, tempDots, entry.Score);
            }
            else
            {
                text += string.Format("{0}{1}{2}\n", entry.Name, tempDots, entry.Score);
            }
            counter++;
        }
        return text;
    }

    /// <summary>
    /// Seed rows for a new file, already in descending order, so the first entry is the top score
    /// until real scores are merged in.
    /// </summary>
    List<HighscoreEntry> getDefaultListHard()
    {
        var tmpList = new List<HighscoreEntry>();
        tmpList.Add(new HighscoreEntry("Bob", 100000));
        tmpList.Add(new HighscoreEntry("Kevin", 50000));
        tmpList.Add(new HighscoreEntry("Helene", 30000));
        tmpList.Add(new HighscoreEntry("Dustin", 25000));
        tmpList.Add(new HighscoreEntry("Chantal", 20000));
        tmpList.Add(new HighscoreEntry("Justin", 15000));
        tmpList.Add(new HighscoreEntry("racer00001", 10000));
        tmpList.Add(new HighscoreEntry("Sumpfratte", 8500));
        tmpList.Add(new HighscoreEntry("Bibbi", 7500));
        tmpList.Add(new HighscoreEntry("Neo", 5000));
        return tmpList;
    }

    List<HighscoreEntry> getDefaultListNormal()
    {
        var tmpList = new List<HighscoreEntry>();
        tmpList.Add(new HighscoreEntry("Bob", 50000));
        tmpList.Add(new HighscoreEntry("Kevin", 40000));
        tmpList.Add(new HighscoreEntry("Helene", 30000));
        tmpList.Add(new HighscoreEntry("Dustin", 25000));
        tmpList.Add(new HighscoreEntry("Chantal", 20000));
        tmpList.Add(new HighscoreEntry("Justin", 15000));
        tmpList.Add(new HighscoreEntry("racer00001", 10000));
        tmpList.Add(new HighscoreEntry("Sumpfratte", 8500));
        tmpList.Add(new HighscoreEntry("Bibbi", 7500));
        tmpList.Add(new HighscoreEntry("Neo", 5000));
        return tmpList;
    }

    List<HighscoreEntry> getDefaultListEasy()
    {
        var tmpList = new List<HighscoreEntry>();
        tmpList.Add(new HighscoreEntry("Bob", 30000));
        tmpList.Add(new HighscoreEntry("Kevin", 25000));
        tmpList.Add(new HighscoreEntry("Helene", 20000));
        tmpList.Add(new HighscoreEntry("Dustin", 18000));
        tmpList.Add(new HighscoreEntry("Chantal", 17000));
        tmpList.Add(new HighscoreEntry("Justin", 15000));
        tmpList.Add(new HighscoreEntry("racer00001", 10000));
        tmpList.Add(new HighscoreEntry("Sumpfratte", 8500));
        tmpList.Add(new HighscoreEntry("Bibbi", 7500));
        tmpList.Add(new HighscoreEntry("Neo", 5000));
        return tmpList;
    }

    /// <summary>
    /// Writes one name;score line per entry, which is why LoginMenu rejects names that contain ';'
    /// or line breaks. The lines are written as plain text and then encrypted in place.
    /// </summary>
    void createLocalFile(List<HighscoreEntry> list)
    {
        var lines = new List<string>();
        foreach (var entry in list)
        {
            lines.Add(string.Format("{0};{1}", entry.Name, entry.Score));
        }
        if (File.Exists(_highscoreFileName))
        {
            File.Delete(_highscoreFileName);
        }
        File.WriteAllLines(_highscoreFileName, lines.ToArray(), Encoding.UTF8);
        encryptFile();
    }

    /// <summary>
    /// Works in place on _highscoreFileName, so it must run after the plain lines have been
    /// written.
    /// </summary>
    void encryptFile()
    {
        string text = File.ReadAllText(_highscoreFileName);
        var aes = new SimplerAES();
        text = aes.Encrypt(text);
        File.WriteAllText(_highscoreFileName, text);
    }

    /// <summary>
    /// Also works in place: after this call the file holds plain text until createLocalFile
    /// rewrites it.
    /// </summary>
    void decryptFile()
    {
        string text = File.ReadAllText(_highscoreFileName);
        var aes = new SimplerAES();
        text = aes.Decrypt(text);
        File.WriteAllText(_highscoreFileName, text);
    }

    IEnumerator freeMenu()
    {
        // Scaled by Time.timeScale, which Level sets per difficulty, so the real wait is 1 /
        // timeScale seconds, for example 1.25 s at 0.8.
        yield return new WaitForSeconds(1);
        _allowNextScore = true;
    }


}
