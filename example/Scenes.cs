/*
 * Builds the scene contents and the loadable resources that the game's scripts expect, in code.
 * Register maps each scene name to a builder, which EngineHost calls on load. It also stores
 * prefabs built through EngineHost.Prefab, so they stay out of the scene until instantiated. Make,
 * Label, Box, Sound and Effect are the helpers every builder uses to create named objects,
 * colliders, sound sources and particle prefabs. Game is the largest builder: it sets up the
 * camera, the player car with its audio and effects, the UI, the car and cop templates, and a
 * single road toward negative z.
 */
using System;
using Colorful;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's scene files: each scene holds the objects its scripts look up by name, get as components
/// or take in public fields. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Logo holds only a sprite and its start script.
        EngineHost.RegisterScene("Logo", () => Make("Logo").AddComponent<SpriteRenderer>().gameObject.AddComponent<LogoStart>());
        EngineHost.RegisterScene("Login", login);
        EngineHost.RegisterScene("Help", help);
        // The menu scene has no script, only a label listing the choices.
        EngineHost.RegisterScene("Menu", () => Label("Menu", "Play | Settings | Highscore", null));
        EngineHost.RegisterScene("Settings", settings);
        EngineHost.RegisterScene("Game", Game);
        EngineHost.RegisterScene("Highscore", highscore);

        // Resources are registered under the names the scripts load them by. Each is built as a
        // prefab, so it is not found or updated until instantiated.
        EngineHost.RegisterResource("Loot", EngineHost.Prefab(() =>
        {
            var loot = Make("Loot").AddComponent<Loot>();
            Box(loot.gameObject, 4, true);
            // The arrow template is a prefab nested inside the loot prefab, assigned as a field.
            loot.ArrowTemplate = EngineHost.Prefab(() => Make("Arrow").AddComponent<Image>().gameObject);
            return loot.gameObject;
        }));
        // The template carries two TextMesh children named Text and Shadow under its Text3D
        // script.
        EngineHost.RegisterResource("TextTemplate", EngineHost.Prefab(() =>
        {
            var text = Make("TextTemplate");
            text.AddComponent<Text3D>();
            Make("Text", text.transform).AddComponent<TextMesh>();
            Make("Shadow", text.transform).AddComponent<TextMesh>();
            return text;
        }));
        EngineHost.RegisterResource("ScoreTextTemplate", EngineHost.Prefab(() => Make("ScoreText").AddComponent<Text2D>().gameObject));
        EngineHost.RegisterResource("FPSDisplay", EngineHost.Prefab(() => Make("FPSDisplay").AddComponent<FPSCounter>().gameObject));
    }

    /// <summary>
    /// Objects always start at height 0. The position is set before parenting, and x and z default
    /// to the origin.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, 0, z);
        if (parent != null) g.transform.SetParent(parent);
        return g;
    }

    public static Text Label(string name, string text, Transform parent)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A box collider of the given edge length, six units high.</summary>
    public static Collider Box(GameObject g, float size, bool trigger)
    {
        // The box is six units high whatever the edge length, so 4 gives a 4 by 6 by 4 box.
        var box = g.AddComponent<Collider>();
        box.size = new Vector3(size, 6, size);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Adds an AudioSource with a clip named after the object, then the component T, which can find
    /// the source on the same object.
    /// </summary>
    public static T Sound<T>(GameObject g) where T : Component
    {
        g.AddComponent<AudioSource>().clip = new AudioClip(g.name + "Sound", 0.5f);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Each call builds a new particle prefab with the given name.
    /// </summary>
    public static GameObject Effect(string name)
    {
        return EngineHost.Prefab(() => Make(name).AddComponent<ParticleSystem>().gameObject);
    }

    static void login()
    {
        // The empty label becomes LoginMenu's input field; Program later writes the typed name
        // into it.
        var input = Label("UserInput", "", null);
        Label("Reminder", "Please enter a name without ';'", null);
        Make("LoginMenu").AddComponent<LoginMenu>().UserInput = input;
        Sound<UIClick>(Make("UIClick"));
    }

    static void help()
    {
        Make("HelpMenu").AddComponent<HelpMenu>();
        Label("RulesKeyboard", "W/Up accelerate, S/Down brake, A/D steer, Down slide", null);
        Label("RulesGamepad", "A accelerate, B brake and slide, stick or DPad steer", null);
        Sound<UIClick>(Make("UIClick"));
    }

    static void settings()
    {
        var menu = Make("SettingsMenu");
        // Every button is a child of SettingsMenu and is named after the field it fills.
        Func<string, Button> button = name => Make(name, menu.transform).AddComponent<Button>();
        var s = menu.AddComponent<SettingsMenu>();
        s.VFXLow = button("VFXLow");
        s.VFXMed = button("VFXMed");
        s.VFXHigh = button("VFXHigh");
        s.AudioOn = button("AudioOn");
        s.AudioOff = button("AudioOff");
        Make("Music").AddComponent<AudioSource>();
        Sound<UIClick>(Make("UIClick"));
    }

    /// <summary>
    /// The MainCamera tag lets scripts find this camera as the main one. It sits at (-30, 60, -30),
    /// tilted 50 degrees down and turned 45 degrees. PhotoFilter and BrightnessContrastGamma are
    /// added switched off.
    /// </summary>
    static Camera mainCamera()
    {
        var cam = Make("Main Camera").AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.orthographicSize = 27;
        cam.transform.position = new Vector3(-30, 60, -30);
        cam.transform.rotation = Quaternion.Euler(new Vector3(50, 45, 0));
        cam.gameObject.AddComponent<PhotoFilter>().enabled = false;
        cam.gameObject.AddComponent<BrightnessContrastGamma>().enabled = false;
        return cam;
    }

    static void highscore()
    {
        Make("HighscoreMenu").AddComponent<HighscoreMenu>();
        // Table gets both an AudioSource with a clip and a Text component.
        Sound<Text>(Make("Table"));
        Label("HighScoreUI", "Highscore", null);
        Sound<UIClick>(Make("UIClick"));
        mainCamera();
    }

    /// <summary>
    /// Builds the playable level. Scripts look up many of these objects by name, so renaming them
    /// changes what the scripts find.
    /// </summary>
    public static void Game()
    {
        var level = Make("Level").AddComponent<Level>();
        var cam = mainCamera();
        // The follow script gets its target further down, once the player car exists.
        var follow = cam.gameObject.AddComponent<CameraCarFollowing>();
        follow.DistanceFromObject = 30;
        cam.gameObject.AddComponent<CameraDebugMovement>().enabled = false;
        cam.gameObject.AddComponent<TiltShift>();
        cam.gameObject.AddComponent<ScreenSpaceAmbientOcclusion>();
        cam.gameObject.AddComponent<FastVignette>();
        cam.gameObject.AddComponent<GaussianBlur>();
        var map = Make("MapCamera").AddComponent<Camera>();
        map.transform.position = new Vector3(0, 200, 0);
        map.transform.LookAt(Vector3.zero);

        var player = Make("PlayerCar");
        player.tag = "Player";
        // The Rigidbody makes the player a moving body for contacts; rotation is frozen.
        player.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        Box(player, 4, false);
        var car = Sound<PlayerCar>(player);
        car.CamMapOverview = map;
        follow.ObjectToFollow = player.transform;
        // PlayerCarAudio and PlayerCarEffects are never added here; the code relies on them being
        // on the object once PlayerCar is added.
        var audio = player.GetComponent<PlayerCarAudio>();
        Func<string, AudioClip> clip = name => new AudioClip(name, 0.5f);
        audio.DoorOpen = clip("DoorOpen");
        audio.DoorClose = clip("DoorClose");
        audio.EngineStart = clip("EngineStart");
        audio.Explosion = clip("Explosion");
        audio.Loot = clip("Loot");
        audio.Gore = clip("Gore");
        audio.EngineSource = Make("EngineSound", player.transform).AddComponent<AudioSource>();
        audio.TiresSource = Make("TireSound", player.transform).AddComponent<AudioSource>();
        Make("TireSmokeLeft", player.transform).AddComponent<ParticleSystem>();
        Make("TireSmokeRight", player.transform).AddComponent<ParticleSystem>();
        var effects = player.GetComponent<PlayerCarEffects>();
        effects.CarFireTemplate = Effect("CarFire");
        effects.EngineFireTemplate = Effect("EngineFire");
        effects.EngineSmokeTemplate = Effect("EngineSmoke");

        Make("QualityHandler").AddComponent<QualityHandler>();
        var music = Make("Music");
        music.AddComponent<AudioSource>().volume = 0.8f;
        music.AddComponent<AudioDistortionFilter>();
        music.AddComponent<DynamicGameMusic>();
        Sound<UIClick>(Make("UIClick"));

        // GameUI's children hold the distance, start timer, loot, cop stars and score list.
        var ui = Make("GameUI");
        ui.AddComponent<GameUI>();
        Label("GameDistanceText", "0", ui.transform);
        Label("StartTimerText", "", ui.transform);
        Make("LootUI", ui.transform);
        Make("CopStarList", ui.transform);
        Make("ScoreList", ui.transform);
        // GameOverUI holds the table, the highscore title, the PlayerScore text Program waits for,
        // and the end and restart buttons.
        var over = Make("GameOverUI");
        Sound<Text>(Make("Table", over.transform));
        Label("HighScoreUI", "Highscore", over.transform);
        Label("PlayerScore", "", over.transform);
        Make("ButtonEnd", over.transform).AddComponent<Button>();
        Make("ButtonRestart", over.transform).AddComponent<Button>();
        // SpawnPoint.SpawnCar parents new cars under this object and finds it by name, so it must
        // exist.
        Make("DynamicGroup");

        // One explosion prefab is shared by AI cars, cops and the wreck.
        var explosion = Effect("Explosion");
        // The only car template. AICarExplosion and CarCollisionObject are expected on it once
        // AICar is added, since they are not added here.
        level.CarTemplates = new[] { EngineHost.Prefab(() =>
        {
            var ai = Make("AICar");
            ai.tag = "Car";
            Box(ai, 4, false);
            ai.AddComponent<AICar>();
            ai.GetComponent<AICarExplosion>().CarExplosion = explosion;
            ai.GetComponent<CarCollisionObject>().AfterLifeEffect = Effect("AfterLife");
            return ai;
        }) };
        level.CopStarTemplate = EngineHost.Prefab(() => Make("CopStar").AddComponent<Image>());
        level.ZombieGroupTemplate = EngineHost.Prefab(() => Make("ZombieGroup"));
        level.ZombieTown = EngineHost.Prefab(() => Make("ZombieTown"));
        // The cop prefab, at navigation speed 40, is handed to both loot spawns below.
        var cop = EngineHost.Prefab(() =>
        {
            var c = Make("Cop");
            Box(c, 4, false);
            c.AddComponent<CopAI>().GetComponent<AICarExplosion>().CarExplosion = explosion;
            c.GetComponent<NavMeshAgent>().speed = 40;
            return c;
        });

        // The player's road runs from the start toward -z: a checkpoint, traffic ahead, a crossing,
        // the loot spawns, and the deadly wall at its end. The portals and the wreck lie beside it.
        Make("SpawnPoint", null, 0, -300).AddComponent<SpawnPoint>();
        // The spawn points are 10 units apart at z -300 and -310. The checkpoint is a 20 unit
        // trigger at -100, the loot spawns are at -1600 and -1650, and the solid 40 unit wall is
        // at -2000.
        Make("SpawnPoint", null, 0, -310).AddComponent<SpawnPoint>();
        Make("LootSpawn", null, 0, -1600).AddComponent<LootSpawn>().CopTemplate = cop;
        Make("LootSpawn", null, 0, -1650).AddComponent<LootSpawn>().CopTemplate = cop;
        Box(Make("Checkpoint", null, 0, -100), 20, true).gameObject.AddComponent<Checkpoint>();
        Box(Make("Wall", null, 0, -2000), 40, false).gameObject.AddComponent<CarCollisionObject>();

        // The crossing sits at z -1000. Group One holds the lights 10 units south and north of it
        // on the road, and group Two the lights 10 units west and east.
        var crossing = Make("Crossing", null, 0, -1000).AddComponent<Crossing>();
        Func<string, float, float, TrafficLight> light = (name, x, z) =>
            Box(Make(name, crossing.transform, x, z), 2, true).gameObject.AddComponent<TrafficLight>();
        crossing.One = new[] { light("LightSouth", 0, -990), light("LightNorth", 0, -1010) };
        crossing.Two = new[] { light("LightWest", -10, -1000), light("LightEast", 10, -1000) };
        // The node in the crossing's centre offers all four directions along the axes.
        var node = Box(Make("AINode", crossing.transform, 0, -1000), 2, true).gameObject.AddComponent<AINode>();
        node.Directions = new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };

        // Entry portal at x 100; its exit portal lies 200 units further along x, at x 300.
        var portal = Box(Make("Portal", null, 100, 0), 5, true).gameObject.AddComponent<Portal>();
        portal.Exit = Box(Make("PortalExit", null, 300, 0), 5, true).gameObject.AddComponent<Portal>();
        var wreck = Make("Wreck", null, -100, -50);
        Box(wreck, 4, false);
        wreck.AddComponent<DestroyedCar>().GetComponent<AICarExplosion>().CarExplosion = explosion;
        Make("StreetLight", null, 20, -50).AddComponent<Light>().gameObject.AddComponent<LightFlicker>();
        // The position passed to Make is replaced, lifting the camera to height 60 at z 50.
        var heli = Make("HelicopterCamera", null, 0, 50).AddComponent<Camera>();
        heli.gameObject.AddComponent<HelicopterCamera>();
        heli.transform.position = new Vector3(0, 60, 50);
    }
}
