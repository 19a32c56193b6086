/*
 * Holds shared static strings: names of scene objects and scenes, the score display template and
 * sign characters. The fields are static and not readonly, so any code can reassign them at
 * runtime.
 */
using UnityEngine;

public class GameResources : MonoBehaviour {
    public static string STR_LEVEL = "Level";
    public static string STR_GAMEOVERUI = "GameOverUI";
    public static string STR_GAMEUI = "GameUI";
    public static string STR_GAMEDISTANCETEXT = "GameDistanceText";
    public static string STR_LOOT = "GameDistanceText";
    public static string STR_DIFFICULTYLEVEL = "GameDistanceText";
    public static string STR_HIGHSCORE = "HighScore";
    public static string STR_MENU = "Menu";
    public static string STR_BTNEND = "ButtonEnd";
    public static string STR_BTNRESTART = "ButtonRestart";
    public static string STR_PLAYERSCORE = "PlayerScore";
    /// <summary>
    /// Format template; {0} is replaced by the score, e.g. 250 gives "Score: 250".
    /// </summary>
    public static string STR_SCORE_TEMPLATE = "Score: {0}";
    public static string STR_STARTTIMERTEXT = "StartTimerText";

    public static string STR_PLUS_SIGN = "+";
    public static string STR_MINUS_SIGN = "-";    
}
