/*
 * Drives the menu scenes through the GameTest helpers. Each test loads a scene by name, advances
 * time with Step or Run, and then checks the active scene, PlayerPrefs keys, files in the per-test
 * data folder, or UI objects found by name. After a button method is called, a test steps once
 * before reading Scene. PlayerPrefs values set at the top of a test are the saved state that the
 * scene reads when it wakes.
 */
using System;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LogoFadesInAndOutThenLoadsLogin()
    {
        Load("Logo");
        var sprite = Find<SpriteRenderer>();
        // Alpha is sampled at three points: about half at 1.5 s, high but below 1 at 3.1 s, and
        // the scene has changed to Login by 6.1 s.
        Run(1.5f);
        Assert.InRange(sprite.color.a, 0.45f, 0.55f);
        Run(1.6f);
        Assert.InRange(sprite.color.a, 0.8f, 0.99f);
        Run(3f);
        Assert.Equal("Login", Scene);
    }

    [Fact]
    public void FaderLoadsItsNextSceneOrStaysWhenItIsEmpty()
    {
        foreach (var next in new[] { "Help", "" })
        {
            // Each pass registers Fade again, so the next Load builds a new Fader carrying this
            // pass's NextScene. With the empty value, the scene is expected to still be Fade after
            // 6.2 s.
            EngineHost.RegisterScene("Fade", () => Scenes.Make("Fade").AddComponent<SpriteRenderer>().gameObject.AddComponent<Fader>().NextScene = next);
            Load("Fade");
            Run(6.2f);
            Assert.Equal(next == "" ? "Fade" : next, Scene);
        }
    }

    [Fact]
    public void LoginWithReturnSavesTheNameAndShowsHelpOnTheFirstRun()
    {
        // ZombieMode is set before the load, so the next assert shows that entering Login resets
        // it to 0.
        PlayerPrefs.SetInt("ZombieMode", 1);
        Load("Login");
        Assert.Equal(0, PlayerPrefs.GetInt("ZombieMode"));
        Assert.Null(Go("Reminder"));
        Find<LoginMenu>().UserInput.text = "Alice";
        // Tap presses Return for one step and releases it for another. The name is then stored,
        // and with no score file yet the game goes to Help.
        Tap(KeyCode.Return);
        Assert.Equal("Alice", PlayerPrefs.GetString("Username"));
        Assert.Equal("Help", Scene);
    }

    [Fact]
    public void LoginRefusesEmptyNamesAndSeparatorsWithTheReminder()
    {
        Load("Login");
        // Empty names and names containing a semicolon, line feed or carriage return are each
        // refused. A semicolon would clash with the name;score pairs seen in the decrypted score
        // file later in this class.
        foreach (var name in new[] { "", "a;b", "a\nb", "a\rb" })
        {
            Find<LoginMenu>().UserInput.text = name;
            Find<LoginMenu>().BtnLogin();
            Step();
            Assert.Equal("Login", Scene);
            Assert.NotNull(Go("Reminder"));
        }
        // After all four refusals nothing is saved, and the click from the last press is still
        // playing.
        Assert.Equal("", PlayerPrefs.GetString("Username"));
        Assert.True(Find<UIClick>().GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void SavedNameLogsInAtOnceToMenuOnceAScoreFileExists()
    {
        // With a saved name, Login leaves after one step without any input. Writing an empty hard
        // score file changes the target from Help to Menu.
        PlayerPrefs.SetString("Username", "Alice");
        Load("Login");
        Step();
        Assert.Equal("Help", Scene);
        File.WriteAllText(new HighscoreFile().LocalFilenameHard, "");
        Load("Login");
        Step();
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void HelpShowsTheRulesOfTheInputInUseAndGoesToMenu()
    {
        // Help picks its rules panel from the attached devices: keyboard rules with none attached,
        // and gamepad rules after AttachDevice and a reload.
        Load("Help");
        Assert.NotNull(Go("RulesKeyboard"));
        Assert.Null(Go("RulesGamepad"));
        InputManager.AttachDevice(new InputDevice());
        Load("Help");
        Assert.Null(Go("RulesKeyboard"));
        Assert.NotNull(Go("RulesGamepad"));
        Find<HelpMenu>().ButtonMenu();
        Assert.True(Find<UIClick>().GetComponent<AudioSource>().isPlaying);
        Step();
        Assert.Equal("Menu", Scene);
    }

    private static string[] lit(string prefix)
    {
        // Names of buttons that start with the prefix and whose normal colour has alpha above 0.3,
        // which is how a chosen option is recognised.
        return FindAll<Button>().Where(b => b.name.StartsWith(prefix) && b.colors.normalColor.a > 0.3f).Select(b => b.name).ToArray();
    }

    [Fact]
    public void SettingsSaveTheChoiceApplyItAndHighlightItsButton()
    {
        Load("Settings");
        var menu = Find<SettingsMenu>();
        // Medium is highlighted before anything is chosen.
        Assert.Equal(new[] { "VFXMed" }, lit("VFX"));
        // Levels 3, 4 and 5 index the button names through vfx - 3, so 5 selects VFXHigh. Each
        // choice is saved, applied as the quality level, and highlighted alone.
        foreach (var vfx in new[] { 3, 4, 5 })
        {
            menu.ButtonVFX(vfx);
            Assert.Equal(vfx, PlayerPrefs.GetInt("SettingsVFX"));
            Assert.Equal(vfx, QualitySettings.GetQualityLevel());
            Assert.Equal(new[] { new[] { "VFXLow", "VFXMed", "VFXHigh" }[vfx - 3] }, lit("VFX"));
        }
        menu.ButtonAudio(false);
        Assert.Equal(0, PlayerPrefs.GetInt("SettingsAudio"));
        // Turning audio off disables every AudioSource the scene holds, and turning it on enables
        // them again.
        Assert.All(FindAll<AudioSource>(), a => Assert.False(a.enabled));
        Assert.Equal(new[] { "AudioOff" }, lit("Audio"));
        menu.ButtonAudio(true);
        Assert.All(FindAll<AudioSource>(), a => Assert.True(a.enabled));
        Assert.Equal(new[] { "AudioOn" }, lit("Audio"));
        menu.ButtonMenu();
        Step();
        Assert.Equal("Menu", Scene);
        // The next run of the game on the same data folder keeps VFX High.
        EngineHost.Reset();
        // The data folder survives the reset, so the Game scene reads the saved level 5 and sets
        // TiltShift to High.
        Scenes.Register();
        Load("Game");
        Step();
        var tiltShift = Camera.main.GetComponent<TiltShift>();
        Assert.True(tiltShift.enabled);
        Assert.Equal(TiltShift.TiltShiftQuality.High, tiltShift.quality);
    }

    /// <summary>
    /// Rows of the Table text, split on line feeds with empty lines dropped.
    /// </summary>
    private string[] table() { return TextOf("Table").Split('\n', StringSplitOptions.RemoveEmptyEntries); }

    [Fact]
    public void HighscoreTableIsMadeStoredEncryptedAndShowsTheTopTen()
    {
        PlayerPrefs.SetString("Username", "Alice");
        PlayerPrefs.SetInt("HighScore", 9000);
        // With no score file, the scene builds a ten-row table whose top row is not the player's,
        // and it pads name and score with dots. The player appears at row eight, in italics.
        Load("Highscore");
        Step();
        Assert.Equal(10, table().Length);
        Assert.Equal("Bob......................50000", table()[0]);
        Assert.Equal("<i>Alice.....................9000</i>", table()[7]);
        Assert.Equal("Highscore (Normal)", TextOf("HighScoreUI"));
        // The stored file holds none of the names in plain text; decrypting it with SimplerAES
        // gives the name;score pairs.
        string file = File.ReadAllText(new HighscoreFile().LocalFilenameNormal);
        Assert.DoesNotContain("Bob", file);
        Assert.Contains("Alice;9000", new SimplerAES().Decrypt(file));
        Input.SetKey(KeyCode.RightArrow, true);
        Step();
        // One step into holding Right, the difficulty read back is still 1. The Hard table appears
        // only after the key is held past a second and released.
        Assert.Equal(1, PlayerPrefs.GetInt("DifficultyLevel", 1));
        Run(1.1f);
        Input.SetKey(KeyCode.RightArrow, false);
        Step();
        Assert.Equal("Highscore (Hard)", TextOf("HighScoreUI"));
        Assert.Equal("Bob.....................100000", table()[0]);
        Find<HighscoreMenu>().ButtonBack();
        Step();
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void PlayersRowIsRaisedButNeverLowered()
    {
        PlayerPrefs.SetString("Username", "Alice");
        // Scores 9000, 100 and 12000 are loaded in turn. Only a higher score replaces the player's
        // row, so one row at 12000 remains, and a later 100 changes nothing.
        foreach (var score in new[] { 9000, 100, 12000 })
        {
            PlayerPrefs.SetInt("HighScore", score);
            Load("Highscore");
            Step();
        }
        Assert.Single(table(), "<i>Alice....................12000</i>");
        PlayerPrefs.SetInt("HighScore", 100);
        Load("Highscore");
        Step();
        Assert.Single(table(), "<i>Alice....................12000</i>");
    }

    [Fact]
    public void AnUnreadableScoreFileShowsTheErrorAndIsKept()
    {
        PlayerPrefs.SetString("Username", "Alice");
        // Plain text cannot be decrypted. The table shows a row that starts with "Error ", and the
        // file keeps what was written into it.
        File.WriteAllText(new HighscoreFile().LocalFilenameNormal, "not encrypted");
        Load("Highscore");
        Step();
        Assert.Contains(table(), line => line.StartsWith("Error "));
        Assert.Equal("not encrypted", File.ReadAllText(new HighscoreFile().LocalFilenameNormal));
    }

    [Fact]
    public void ZombieModeKeepsItsOwnScoreFiles()
    {
        PlayerPrefs.SetInt("ZombieMode", 1);
        Load("Highscore");
        Step();
        // In zombie mode the normal scores go to znscore.bln, and nscores.bln is not created.
        Assert.True(File.Exists(Path.Combine(Data, "znscore.bln")));
        Assert.False(File.Exists(Path.Combine(Data, "nscores.bln")));
    }

    [Fact]
    public void ANewTopScoreOrExactly666UnlocksZombieMode()
    {
        PlayerPrefs.SetString("Username", "Alice");
        // 9000 ranks below the 50000 top row, 666 is matched exactly, and 60000 beats that top
        // row. Only 9000 leaves ZombieMode at 0. An unlock also enables PhotoFilter and plays the
        // Table's sound.
        foreach (var score in new[] { 9000, 666, 60000 })
        {
            PlayerPrefs.SetInt("ZombieMode", 0);
            PlayerPrefs.SetInt("HighScore", score);
            Load("Highscore");
            Step();
            bool unlocked = score != 9000;
            Assert.Equal(unlocked ? 1 : 0, PlayerPrefs.GetInt("ZombieMode"));
            Assert.Equal(unlocked, Camera.main.GetComponent<Colorful.PhotoFilter>().enabled);
            Assert.Equal(unlocked, Go("Table").GetComponent<AudioSource>().isPlaying);
        }
    }
}
