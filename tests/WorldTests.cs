/*
 * Exercises the world around the player: traffic spawning and AI driving, crossings and lights,
 * collisions, lives and game over, zombie mode, portals, music, cameras, popups and small helpers.
 * Many tests build fixtures with Scenes.Make and Scenes.Box at x coordinates from 500 to 1100,
 * away from the player at x 0 and from each other. They then spawn a car with SpawnAI and read its
 * position after a timed run. AI cars travel along their negative forward axis, so a car from the
 * template heads toward negative z, and stopping or passing shows up as z values.
 */
using System;
using System.Linq;
using Colorful;
using ProGrids;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    [Fact]
    public void LevelSpawnsTrafficThatDrivesAlongItsBack()
    {
        StartRace();
        Run(3f);
        // Three seconds into the race, one AI car has spawned under DynamicGroup, and in ten
        // frames it moves 3.64 units toward negative z.
        var ai = Assert.Single(FindAll<AICar>());
        Assert.Equal("DynamicGroup", ai.transform.parent.name);
        float z = ai.transform.position.z;
        Step(10);
        Assert.Equal(-3.64f, ai.transform.position.z - z, 2);
    }

    [Fact]
    public void TrafficStopsAtTheDifficultysCarLimit()
    {
        // With MaxNoOfCars at 1 on difficulty 1, only one car exists after 9.5 s.
        RegisterGame(level => level.DifficultyLevels[1].MaxNoOfCars = 1);
        StartRace();
        Run(9.5f);
        Assert.Single(FindAll<AICar>());
    }

    [Fact]
    public void CrossingSwitchesItsLightGroupsAfterFourOrFiveSeconds()
    {
        Load("Game");
        Step();
        var crossing = Find<Crossing>();
        // Group One starts green and Two red. One is still green at 3.9 s, and by 5.1 s the groups
        // have swapped.
        Assert.All(crossing.One, l => Assert.Equal(TrafficLight.LightState.Green, l.State));
        Assert.All(crossing.Two, l => Assert.Equal(TrafficLight.LightState.Red, l.State));
        Run(3.9f);
        Assert.Equal(TrafficLight.LightState.Green, crossing.One[0].State);
        Run(1.2f);
        Assert.All(crossing.One, l => Assert.Equal(TrafficLight.LightState.Red, l.State));
        Assert.All(crossing.Two, l => Assert.Equal(TrafficLight.LightState.Green, l.State));
    }

    [Fact]
    public void AICarWaitsAtARedLightUntilItTurnsGreen()
    {
        Load("Game");
        // A newly added light, 20 units ahead, holds the car between z -17.5 and -16. Once it is
        // set to green, the car moves more than 8 units in half a second.
        var light = Scenes.Box(Scenes.Make("Light", null, 500, -20), 2, true).gameObject.AddComponent<TrafficLight>();
        var ai = SpawnAI(500, 0);
        Run(2f);
        float z = ai.transform.position.z;
        Assert.InRange(z, -17.5f, -16f);
        light.State = TrafficLight.LightState.Green;
        Run(0.5f);
        Assert.True(ai.transform.position.z < z - 8);
    }

    [Fact]
    public void AICarWaitsBehindACarAhead()
    {
        Load("Game");
        // A disabled car 10 units ahead keeps the back car between z -1 and 0. After the front car
        // is destroyed, the back car passes z -5 within half a second.
        var front = SpawnAI(600, -10);
        front.enabled = false;
        var back = SpawnAI(600, 0);
        Run(1f);
        Assert.InRange(back.transform.position.z, -1f, 0f);
        UnityEngine.Object.Destroy(front.gameObject);
        Run(0.5f);
        Assert.True(back.transform.position.z < -5f);
    }

    [Fact]
    public void AICarTakesAnExitAtANode()
    {
        Load("Game");
        var node = Scenes.Box(Scenes.Make("Node", null, 700, -20), 2, true).gameObject.AddComponent<AINode>();
        // A node whose only exit is left turns the car at z -20: its negative forward becomes
        // left, z stays at -20, and x falls below 690.
        node.Directions = new[] { Vector3.left };
        var ai = SpawnAI(700, 0);
        Run(2f);
        Assert.True(Vector3.Distance(Vector3.left, -ai.transform.forward) < 0.001f);
        Assert.Equal(-20f, ai.transform.position.z, 2);
        Assert.True(ai.transform.position.x < 690f);
    }

    [Fact]
    public void AICarRefusesTheWayBackAtANodeAndKeepsItsHeading()
    {
        Load("Game");
        var node = Scenes.Box(Scenes.Make("Node", null, 1100, -20), 2, true).gameObject.AddComponent<AINode>();
        // Both exits lead forward, the way the car came, so it does not turn. It keeps heading
        // back and passes z -25.
        node.Directions = new[] { Vector3.forward, Vector3.forward };
        var ai = SpawnAI(1100, 0);
        Run(2f);
        Assert.True(Vector3.Distance(Vector3.back, -ai.transform.forward) < 0.001f);
        Assert.True(ai.transform.position.z < -25f);
    }

    [Fact]
    public void AICarKeepsItsHeadingPastTheTurnLimitOfItsCrossing()
    {
        Load("Game");
        var crossing = Scenes.Make("Crossing", null, 1000, 0).AddComponent<Crossing>();
        // MaxNumberOfTurns is 0 on this crossing. The car goes left at (1000, -20) and back at
        // (980, -20), but does not take the left exit at (980, -40), so it ends heading back at x
        // 980.
        crossing.One = crossing.Two = new TrafficLight[0];
        crossing.MaxNumberOfTurns = 0;
        Action<float, float, Vector3> node = (x, z, exit) =>
            Scenes.Box(Scenes.Make("Node", crossing.transform, x, z), 2, true).gameObject.AddComponent<AINode>().Directions = new[] { exit, exit };
        node(1000, -20, Vector3.left);
        node(980, -20, Vector3.back);
        node(980, -40, Vector3.left);
        var ai = SpawnAI(1000, 0);
        Run(4f);
        Assert.True(Vector3.Distance(Vector3.back, -ai.transform.forward) < 0.001f);
        Assert.Equal(980f, ai.transform.position.x, 2);
    }

    [Fact]
    public void AICarExplodesOnACollisionObject()
    {
        Load("Game");
        // A 4-unit block carrying CarCollisionObject, 10 units ahead, destroys the AI car within a
        // second and leaves an Explosion clone.
        Scenes.Box(Scenes.Make("Block", null, 800, -10), 4, false).gameObject.AddComponent<CarCollisionObject>();
        SpawnAI(800, 0);
        Run(1f);
        Assert.Empty(FindAll<AICar>());
        Assert.NotNull(Go("Explosion(Clone)"));
    }

    [Fact]
    public void HittingAnAICarStopsItAndCostsALifeWithEngineSmoke()
    {
        var car = StartRace();
        // Ten units toward negative z is in front of the driving player. The crash disables the AI
        // car and its collision object, spawns AfterLife, costs a life, plays Explosion on the
        // player's source and attaches EngineSmoke.
        var ai = SpawnAI(0, car.transform.position.z - 10);
        Run(0.5f);
        Assert.False(ai.enabled);
        Assert.False(ai.GetComponent<CarCollisionObject>().enabled);
        Assert.NotNull(Go("AfterLife(Clone)"));
        Assert.Equal(2, car.Lifes);
        Assert.Equal("Explosion", car.GetComponent<AudioSource>().clip.name);
        Assert.NotNull(car.transform.Children().SingleOrDefault(t => t.name == "EngineSmoke(Clone)"));
    }

    [Fact]
    public void TheLastLivesBringFireThenDestroyTheCar()
    {
        var car = StartRace();
        // Three crashes take lives to 2, 1 and 0. Fire effects are attached, the engine stops, the
        // rigidbody loses its constraints, and the game is over.
        for (int lives = 2; lives >= 0; lives--)
        {
            SpawnAI(0, car.transform.position.z - 10);
            Run(0.5f);
            Assert.Equal(lives, car.Lifes);
        }
        Assert.NotNull(car.transform.Children().SingleOrDefault(t => t.name == "EngineFire(Clone)"));
        Assert.NotNull(car.transform.Children().SingleOrDefault(t => t.name == "CarFire(Clone)"));
        Assert.False(car.CarAudio.EngineSource.isPlaying);
        Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
        Assert.True(Find<Level>().IsGameOver);
    }

    [Fact]
    public void GameOverOnTheDeadlyWallSavesTheScoreAndShowsTheTable()
    {
        var car = StartRace();
        Run(4f);
        Assert.Single(FindAll<AICar>());
        // The deadly wall at this z ends the race without costing a life. The score is saved to
        // HighScore, and GameUI and all AI cars are removed. Blur and vignette rise within 0.3 s,
        // the score text is filled, Restart is selected, the table fills one step later, and music
        // falls to 0.05.
        car.transform.position = new Vector3(0, 0, -1979);
        Step(2);
        Assert.Equal(3, car.Lifes);
        Assert.False(car.IsActive);
        Assert.Equal(car.Score, PlayerPrefs.GetInt("HighScore"));
        Assert.Null(Go("GameUI"));
        Assert.Empty(FindAll<AICar>());
        Run(0.3f);
        Assert.True(Camera.main.GetComponent<GaussianBlur>().Amount >= 1f);
        Assert.True(Camera.main.GetComponent<FastVignette>().Darkness > 1f);
        Assert.Equal("Score: " + car.Score, TextOf("PlayerScore"));
        Assert.Equal("ButtonRestart", Button.Selected.name);
        Step();
        Assert.Contains("Bob", TextOf("Table"));
        Run(2f);
        Assert.Equal(0.05f, Find<DynamicGameMusic>().GetComponent<AudioSource>().volume, 3);
        int loads = EngineHost.SceneLoads;
        // ResetLevel plays the click and reloads Game exactly once, which SceneLoads counts.
        // ExitGame then goes to Menu.
        Find<Level>().ResetLevel();
        Assert.True(Find<UIClick>().GetComponent<AudioSource>().isPlaying);
        Step();
        Assert.Equal(loads + 1, EngineHost.SceneLoads);
        Assert.Equal("Game", Scene);
        Find<Level>().ExitGame();
        Step();
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void ZombieModeBuildsTheTownAndSpawnsZombieGroupsInsteadOfCars()
    {
        // Zombie mode adds ZombieTown, and zombie groups spawn under a LootSpawn by 5.2 s, with no
        // AI cars or loot.
        PlayerPrefs.SetInt("ZombieMode", 1);
        StartRace();
        Run(5.2f);
        Assert.NotNull(Go("ZombieTown(Clone)"));
        Assert.NotNull(Go("ZombieGroup(Clone)").transform.parent.GetComponent<LootSpawn>());
        Assert.Empty(FindAll<AICar>());
        Assert.Empty(FindAll<Loot>());
    }

    [Fact]
    public void PortalMovesTheCarToItsExitAndWhileItBlinksCopsVanishAndCrashesAreIgnored()
    {
        var car = StartRace();
        SpawnCop(new Vector3(0, 0, 200));
        // Touching the portal starts blinking and moves the car to x 297. The cop is gone a step
        // later. While blinking, a crash with an AI car 6 units ahead costs no life and leaves
        // both cars running, and the blinking ends within a second.
        car.transform.position = Go("Portal").transform.position;
        Step();
        Assert.True(car.CarComp.IsBlinking);
        Assert.Equal(297f, car.transform.position.x, 2);
        Step();
        Assert.Empty(FindAll<CopAI>());
        var ai = SpawnAI(297, car.transform.position.z - 6);
        Step(5);
        Assert.Equal(3, car.Lifes);
        Assert.True(car.IsActive);
        Assert.True(ai.enabled);
        Run(1f);
        Assert.False(car.CarComp.IsBlinking);
    }

    [Fact]
    public void ACarHittingAWreckMakesItExplodeAndVanish()
    {
        var car = StartRace();
        // At (-100, -45) the car meets the Wreck, which is removed, and an explosion appears that
        // is gone 1.1 s later.
        car.transform.position = new Vector3(-100, 0, -45);
        Step(2);
        Assert.Null(Go("Wreck"));
        Assert.NotNull(Go("Explosion(Clone)"));
        Run(1.1f);
        Assert.Null(Go("Explosion(Clone)"));
    }

    [Fact]
    public void MusicFadesInFollowsTheCopCountAndFadesOut()
    {
        Load("Game");
        var music = Find<DynamicGameMusic>();
        var source = music.GetComponent<AudioSource>();
        // Music starts below 0.1 and fades in to 0.8 by 3.1 s. Five registered cops give
        // distortion 0.85, and dropping back to one gives 0.2. EndMusic fades the volume to 0.05
        // within 2.1 s.
        Step();
        Assert.True(source.volume < 0.1f);
        Run(3.1f);
        Assert.Equal(0.8f, source.volume, 3);
        var level = Find<Level>();
        for (int i = 0; i < 5; i++) level.RegisterCop();
        Run(1.1f);
        Assert.Equal(0.85f, Find<AudioDistortionFilter>().distortionLevel, 3);
        for (int i = 0; i < 4; i++) level.DeregisterCop();
        Run(1.1f);
        Assert.Equal(0.2f, Find<AudioDistortionFilter>().distortionLevel, 3);
        music.EndMusic();
        Run(2.1f);
        Assert.Equal(0.05f, source.volume, 3);
    }

    [Fact]
    public void CamerasFollowThePlayerCar()
    {
        var car = StartRace();
        var heli = Find<HelicopterCamera>().transform;
        // The main camera sits 60 up and about 30 units back in both x and z from the car. The
        // helicopter camera is also at height 60, faces the car, and stays below z 49.
        Run(0.5f);
        Vector3 p = car.transform.position, cam = Camera.main.transform.position;
        Assert.InRange(cam.x - (p.x - 30), -2f, 2f);
        Assert.InRange(cam.z - (p.z - 30), -2f, 2f);
        Assert.Equal(60f, cam.y);
        Assert.Equal(60f, heli.position.y);
        Assert.True(Vector3.Dot(heli.forward, (p - heli.position).normalized) > 0.99f);
        Assert.True(heli.position.z < 49f);
    }

    [Fact]
    public void DebugCameraDragsWithTheMouseAndMovesWithTheArrows()
    {
        RegisterGame(level => level.IsDebugSession = true);
        Load("Game");
        Step();
        var cam = Camera.main.transform;
        // Pressing the mouse at screen centre puts the camera at height 100. Dragging 100 pixels
        // right moves it more than a unit against its right axis, and two steps of UpArrow move it
        // two units along world forward.
        Input.SetMouse(true, new Vector3(960, 540, 0));
        Step();
        Assert.Equal(100f, cam.position.y);
        Vector3 start = cam.position;
        Input.SetMouse(true, new Vector3(1060, 540, 0));
        Step();
        Assert.True(Vector3.Dot(cam.position - start, cam.right) < -1f);
        Input.SetMouse(false, Vector3.zero);
        start = cam.position;
        Input.SetKey(KeyCode.UpArrow, true);
        Step(2);
        Assert.True(Vector3.Distance(start + 2 * Vector3.forward, cam.position) < 0.001f);
    }

    [Fact]
    public void PopupTextsRiseFadeAndVanish()
    {
        Load("Game");
        Step();
        var effects = Find<PlayerCarEffects>();
        // The 3D popup has two TextMesh children that both show the text, and both kinds of popup
        // rise. The 2D one is half faded at 1.5 s and gone by 3.1 s, while the 3D one lasts until
        // between 3.1 s and 5.1 s.
        effects.CreatePopUpText3D("Boom");
        effects.CreatePopUpText2D("+5");
        var text3D = Find<Text3D>().transform;
        var text2D = Find<Text2D>();
        Assert.Equal(new[] { "Boom", "Boom" }, text3D.GetComponentsInChildren<TextMesh>().Select(m => m.text));
        Assert.Equal("+5", text2D.GetComponent<Text>().text);
        float y3 = text3D.position.y, y2 = text2D.transform.position.y;
        Run(1.5f);
        Assert.True(text3D.position.y > y3 && text2D.transform.position.y > y2);
        Assert.InRange(text2D.GetComponent<Text>().color.a, 0.45f, 0.55f);
        Run(1.6f);
        Assert.Null(Find<Text2D>());
        Assert.NotNull(Find<Text3D>());
        Run(2f);
        Assert.Null(Find<Text3D>());
    }

    [Fact]
    public void LightFlickersAndAClickPlaysOnlyWithASound()
    {
        Load("Game");
        var light = Find<LightFlicker>().GetComponent<Light>();
        // The light is off at 1.05 s and on again by 2.05 s.
        Run(1.05f);
        Assert.False(light.enabled);
        Run(1f);
        Assert.True(light.enabled);
        Find<UIClick>().DoClick();
        Assert.True(Find<UIClick>().GetComponent<AudioSource>().isPlaying);
        // A UIClick with no AudioSource must click without error, because Dispose asserts that
        // EngineHost.Errors is empty.
        Scenes.Make("Silent").AddComponent<UIClick>().DoClick();
    }

    [Fact]
    public void ProGridsExtensionsFindSumAndSee()
    {
        var a = Scenes.Make("A").transform;
        Assert.True(new[] { a }.Contains(a));
        Assert.False(new[] { a }.Contains(Scenes.Make("B").transform));
        // Sum adds the components: 1 - 2 + 3 = 2. For the new camera, (1, 1, 10) is in the
        // frustum, while (1, 1, -10) and (100, 0, 10) are not.
        Assert.Equal(2f, new Vector3(1, -2, 3).Sum());
        var cam = Scenes.Make("Camera").AddComponent<Camera>();
        Assert.True(cam.InFrustum(new Vector3(1, 1, 10)));
        Assert.False(cam.InFrustum(new Vector3(1, 1, -10)));
        Assert.False(cam.InFrustum(new Vector3(100, 0, 10)));
    }
}

static class TransformExtensions
{
    /// <summary>
    /// Every Transform that GetComponentsInChildren returns under t; tests search it by name for
    /// attached effect clones.
    /// </summary>
    public static Transform[] Children(this Transform t) { return t.GetComponentsInChildren<Transform>(); }
}
