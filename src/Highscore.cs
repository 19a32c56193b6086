/*
 * HighscoreEntry pairs a name with a score. HighscoreFile builds one score file path per
 * difficulty under Application.persistentDataPath. When the ZombieMode PlayerPref is above 0 it
 * chooses a separate set of files. The pref is read on every access, so changing it switches paths
 * at once.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

#region Highscore helper classes
public class HighscoreEntry {

    public HighscoreEntry(string name, int score) {
        Name = name;
        Score = score;
    }

    public string Name { get; set; }
    public int Score { get; set; }
}

public class HighscoreFile {
    
    public string LocalFilenameEasy {
        get {
            
            // With ZombieMode 1 this returns the path ending "/zescore.bln"; with 0 or unset it
            // returns the one ending "/escores.bln".
            return PlayerPrefs.GetInt("ZombieMode", 0) > 0 ? Application.persistentDataPath + "/zescore.bln" : Application.persistentDataPath + "/escores.bln";
        }
    }


    public string LocalFilenameNormal {
        get {
            
            return PlayerPrefs.GetInt("ZombieMode", 0) > 0 ? Application.persistentDataPath + "/znscore.bln" : Application.persistentDataPath + "/nscores.bln";
        }
    }


    public string LocalFilenameHard {
        get {
            
            return PlayerPrefs.GetInt("ZombieMode", 0) > 0 ? Application.persistentDataPath + "/zhscore.bln" : Application.persistentDataPath + "/hscores.bln";
        }
    }
}
#endregion
