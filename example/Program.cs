/*
 * Plays one scripted session against the simulated engine and logs it to the console. Main resets
 * the host, registers the scenes and loads Logo. It then handles Login or Help if the logo leads
 * there, and goes on through Settings, Game and Highscore. It drives input with tap, frames and
 * runUntil, or calls button handlers directly. Each stepped frame ends in show, which compares the
 * screen with what it last printed and writes only the changes. show also updates _scene and
 * _loads, so Main sees a new scene only after a step or load has passed through show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part as host: loads the first scene, runs the frames, plays one player's input through
/// every scene and prints what the screen shows as it changes. All results come from the scripts.
/// Usage: dotnet run --project example -- NAME [--data DIR]
/// </summary>
public static class Program
{
    /// <summary>
    /// Per screen item key: the value last printed and the game time it was printed at.
    /// </summary>
    private static readonly Dictionary<string, KeyValuePair<string, float>> _shown = new Dictionary<string, KeyValuePair<string, float>>();
    private static string _scene;
    /// <summary>
    /// Last seen EngineHost.SceneLoads; a difference means a scene was loaded, even the same one
    /// again.
    /// </summary>
    private static int _loads;

    public static int Main(string[] args)
    {
        string name = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Player";
        int data = Array.IndexOf(args, "--data");
        Application.persistentDataPath = data >= 0 ? Path.GetFullPath(args[data + 1]) : Path.Combine(AppContext.BaseDirectory, "data");
        Console.WriteLine("data folder: " + Application.persistentDataPath);
        // Reset also clears the scene table, so the scenes must be registered after it.
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene("Logo");
        show();
        // Waits at most 10 game seconds for the logo scripts to switch scenes; show sets _scene
        // during these frames.
        runUntil(() => _scene != "Logo", 10);
        frames(1);

        // Each block runs only when that scene is the one on screen.
        if (_scene == "Login")
        {
            // The empty name goes first, so the log shows how the login script treats it before a
            // real name is entered.
            say("presses Return with no name");
            tap(KeyCode.Return);
            say("types \"" + name + "\" and presses Return");
            UnityEngine.Object.FindObjectOfType<LoginMenu>().UserInput.text = name;
            tap(KeyCode.Return);
        }
        if (_scene == "Help")
        {
            say("clicks Menu");
            // Calls the handler a click would call; no click is simulated.
            UnityEngine.Object.FindObjectOfType<HelpMenu>().ButtonMenu();
            frames(1);
        }

        // Loads the scene directly through SceneManager rather than through the menu's own
        // buttons.
        choose("Settings");
        var settings = UnityEngine.Object.FindObjectOfType<SettingsMenu>();
        say("clicks VFX High");
        settings.ButtonVFX(5);
        highlighted();
        say("clicks Audio Off");
        settings.ButtonAudio(false);
        highlighted();
        say("clicks Audio On");
        settings.ButtonAudio(true);
        highlighted();
        settings.ButtonMenu();
        frames(1);

        choose("Game");
        say("holds accelerate");
        // The key stays down for all 250 frames, which is 5 game seconds at the default step of
        // 0.02 s.
        Input.SetKey(KeyCode.W, true);
        frames(250);
        say("presses F6");
        tap(KeyCode.F6);
        // Ends once the game-over score text exists and is filled in, or after 60 game seconds.
        runUntil(() => GameObject.Find("PlayerScore") != null && GameObject.Find("PlayerScore").GetComponent<Text>().text != "", 60);
        Input.SetKey(KeyCode.W, false);
        frames(60);
        Console.WriteLine("         selected: " + Button.Selected.name);
        say("clicks Exit");
        UnityEngine.Object.FindObjectOfType<Level>().ExitGame();
        frames(1);

        choose("Highscore");
        frames(60);
        say("presses Right");
        tap(KeyCode.RightArrow);
        frames(60);
        say("presses Left");
        tap(KeyCode.LeftArrow);
        frames(60);
        say("clicks Back");
        UnityEngine.Object.FindObjectOfType<HighscoreMenu>().ButtonBack();
        frames(1);
        say(EngineHost.Errors.Count == 0 ? "end of the play-through" : EngineHost.Errors.Count + " script errors");
        // A nonzero exit code marks a run in which any script threw.
        return EngineHost.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// The time is right-aligned in seven characters with two decimals, so 3.5 seconds prints as "
    /// 3.50s".
    /// </summary>
    private static void say(string text) { Console.WriteLine(string.Format("{0,7:0.00}s  > player {1}", Time.time, text)); }

    /// <summary>
    /// One frame is stepped after loading so that the new scene's Start methods run and show logs
    /// its header.
    /// </summary>
    private static void choose(string scene)
    {
        say("chooses " + scene + " in the menu");
        SceneManager.LoadScene(scene);
        frames(1);
    }

    /// <summary>
    /// The key is down for exactly one frame, then up for one frame, so scripts see one press and
    /// one release.
    /// </summary>
    private static void tap(KeyCode key)
    {
        Input.SetKey(key, true);
        frames(1);
        Input.SetKey(key, false);
        frames(1);
    }

    private static void frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Step();
            show();
        }
    }

    /// <summary>
    /// The condition is checked before each frame, so nothing is stepped if it already holds.
    /// Example: started at 3.0 s with 10 seconds, it stops by 13.0 s, at most 500 frames of 0.02 s.
    /// </summary>
    private static void runUntil(Func<bool> done, float seconds)
    {
        float end = Time.time + seconds;
        while (!done() && Time.time < end) frames(1);
    }

    private static void highlighted()
    {
        // Buttons count as lit when the alpha of their normal colour is above 0.3.
        var lit = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.colors.normalColor.a > 0.3f).Select(b => b.name);
        Console.WriteLine("         highlighted: " + string.Join(", ", lit));
    }

    /// <summary>Prints what changed on screen: the scene, texts, popups, labels and counts, each at most once a second.</summary>
    private static void show()
    {
        if (EngineHost.SceneLoads != _loads)
        {
            _loads = EngineHost.SceneLoads;
            _scene = EngineHost.ActiveScene;
            // Clearing makes every item of the new scene print again, even values that match the
            // last scene.
            _shown.Clear();
            Console.WriteLine(string.Format("{0,7:0.00}s  == scene {1} ==", Time.time, _scene));
        }
        var screen = new List<KeyValuePair<string, string>>();
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) screen.Add(item(text, text.text));
        foreach (var mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>()) screen.Add(item(mesh, mesh.text));
        foreach (var label in GUI.Labels) screen.Add(new KeyValuePair<string, string>("GUI label", label));
        // Game counters are only gathered while a PlayerCar exists, that is, in the Game scene.
        var player = UnityEngine.Object.FindObjectOfType<PlayerCar>();
        if (player != null)
        {
            screen.Add(count("lives", player.Lifes));
            screen.Add(count("engine smoke", player.GetComponentsInChildren<ParticleSystem>().Count(p => p.name.StartsWith("EngineSmoke"))));
            screen.Add(count("AI cars", UnityEngine.Object.FindObjectsOfType<AICar>().Length));
            screen.Add(count("loot", UnityEngine.Object.FindObjectsOfType<Loot>().Length));
            screen.Add(count("cops", UnityEngine.Object.FindObjectsOfType<CopAI>().Length));
            screen.Add(count("cop stars", GameObject.Find("CopStarList") == null ? 0 : GameObject.Find("CopStarList").GetComponentsInChildren<Image>().Length));
            var music = UnityEngine.Object.FindObjectOfType<AudioDistortionFilter>();
            screen.Add(new KeyValuePair<string, string>("music distortion", music.distortionLevel.ToString("0.0")));
        }
        foreach (var pair in screen)
        {
            KeyValuePair<string, float> last;
            bool known = _shown.TryGetValue(pair.Key, out last);
            // Skips unchanged values, changes within 0.99 s of the last print for that key, and
            // new keys with empty text. Example: lives prints "3" at 5.00 s and becomes "2" at
            // 5.40 s, which is skipped. A frame at 6.00 s then prints "2". A change that reverts
            // within that second is never printed.
            if ((known && last.Key == pair.Value) || (known && Time.time - last.Value < 0.99f) || (!known && pair.Value == "")) continue;
            _shown[pair.Key] = new KeyValuePair<string, float>(pair.Value, Time.time);
            // Continuation lines are indented ten spaces, under the start of the timestamp's text.
            Console.WriteLine(string.Format("{0,7:0.00}s  {1}: {2}", Time.time, pair.Key, pair.Value.Replace("\n", "\n          ")));
        }
    }

    private static KeyValuePair<string, string> item(Component c, string value)
    {
        // Clones share one name, so the instance ID keeps each copy's entry in _shown apart.
        return new KeyValuePair<string, string>(c.name + (c.name.Contains("(Clone)") ? "#" + c.GetInstanceID() : ""), value);
    }

    private static KeyValuePair<string, string> count(string what, int n)
    {
        return new KeyValuePair<string, string>(what, n.ToString());
    }
}
