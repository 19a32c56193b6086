/*
 * Plays the Game scene. Each test loads it, often through StartRace, which runs the three-second
 * countdown so the player car is already driving. Keys are then held with Input.SetKey and time is
 * advanced to check motion, score, camera, audio and effects. RegisterGame and
 * EngineHost.RegisterScene change the scene's contents before it wakes, such as a Level field or
 * an extra cop. The spawn helpers instantiate the level's first car template or LootSpawn's cop
 * template at chosen coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using Colorful;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

public class RaceTests : GameTest
{
    [Fact]
    public void QualityLevelsFiveFourAndThreeSetTheImageEffects()
    {
        // Levels 5 and 4 enable SSAO, the vignette and tilt-shift, and level 3 disables all three.
        // Level 5 pairs High tilt-shift with Low SSAO samples, and level 4 pairs Normal with
        // Medium. Level 3 skips those checks because the effects are off.
        foreach (var level in new[] { 5, 4, 3 })
        {
            QualitySettings.SetQualityLevel(level);
            Load("Game");
            Step();
            var cam = Camera.main;
            Assert.Equal(level > 3, cam.GetComponent<ScreenSpaceAmbientOcclusion>().enabled);
            Assert.Equal(level > 3, cam.GetComponent<FastVignette>().enabled);
            Assert.Equal(level > 3, cam.GetComponent<TiltShift>().enabled);
            if (level == 3) continue;
            Assert.Equal(level == 5 ? TiltShift.TiltShiftQuality.High : TiltShift.TiltShiftQuality.Normal, cam.GetComponent<TiltShift>().quality);
            Assert.Equal(level == 5 ? ScreenSpaceAmbientOcclusion.SSAOSamples.Low : ScreenSpaceAmbientOcclusion.SSAOSamples.Medium,
                cam.GetComponent<ScreenSpaceAmbientOcclusion>().m_SampleCount);
        }
    }

    [Fact]
    public void ZombieModeTurnsTheFiltersOnAndAudioOffDisablesEverySource()
    {
        // Both keys are read when the Game scene starts. Zombie mode enables PhotoFilter and
        // BrightnessContrastGamma, and audio off disables every AudioSource found.
        PlayerPrefs.SetInt("ZombieMode", 1);
        PlayerPrefs.SetInt("SettingsAudio", 0);
        Load("Game");
        Step();
        Assert.True(Camera.main.GetComponent<PhotoFilter>().enabled);
        Assert.True(Camera.main.GetComponent<BrightnessContrastGamma>().enabled);
        Assert.All(FindAll<AudioSource>(), a => Assert.False(a.enabled));
    }

    [Fact]
    public void F6ShowsTheFpsLabelAndF6AgainRemovesIt()
    {
        Load("Game");
        // Ten steps after F6, one label reads like "16.7 ms (60 fps)": milliseconds with one
        // decimal, then whole frames per second. A second F6 leaves no labels.
        Tap(KeyCode.F6);
        Step(10);
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", Assert.Single(GUI.Labels));
        Tap(KeyCode.F6);
        Step();
        Assert.Empty(GUI.Labels);
    }

    [Fact]
    public void CountdownThreeTwoOneStartsTheRace()
    {
        Load("Game");
        var timer = Go("StartTimerText").GetComponent<Text>();
        var shown = new List<string>();
        // Each new value of the countdown text is recorded once while its object is active, so
        // frames that repeat a value add nothing.
        while (timer.gameObject.activeSelf)
        {
            Step();
            if (shown.LastOrDefault() != timer.text) shown.Add(timer.text);
        }
        // Only the first three distinct values are compared.
        Assert.Equal(new[] { "3", "2", "1" }, shown.Take(3));
        // Two more steps start the level: the started flag is set, movement is enabled and the
        // engine loop plays.
        Step(2);
        var car = Find<PlayerCar>();
        Assert.True(Find<Level>().IsGameStarted);
        Assert.True(car.CarMovement.enabled);
        Assert.True(car.CarAudio.EngineSource.isPlaying);
    }

    [Fact]
    public void TrainingSlowsTimeAndRemovesCopCars()
    {
        // Difficulty 0 is training. Time runs at 0.8, and a cop added before the scene wakes is
        // gone after the first step.
        PlayerPrefs.SetInt("DifficultyLevel", 0);
        EngineHost.RegisterScene("Game", () =>
        {
            Scenes.Game();
            Object.Instantiate(Go("LootSpawn").GetComponent<LootSpawn>().CopTemplate);
        });
        Load("Game");
        Step();
        Assert.Equal(0.8f, Time.timeScale);
        Assert.Empty(FindAll<CopAI>());
    }

    [Fact]
    public void DebugSessionSwapsTheCameraScriptsAndRemovesThePlayerCar()
    {
        // The flag is set on the Level before the scene wakes, so the camera scripts are swapped
        // and the player car is removed during setup.
        RegisterGame(level => level.IsDebugSession = true);
        Load("Game");
        Step();
        Assert.False(Camera.main.GetComponent<CameraCarFollowing>().enabled);
        Assert.True(Camera.main.GetComponent<CameraDebugMovement>().enabled);
        Assert.Null(Find<PlayerCar>());
    }

    [Fact]
    public void AcceleratingDrivesFasterScoresAndZoomsOut()
    {
        var car = StartRace();
        // With W held, the car covers 75 to 80 units toward negative z in one second, against 40
        // to 43 when braking. The score passes 250, the distance text shows it, the orthographic
        // size settles at 31 (23 when braking), engine volume is 1, and the map camera tracks the
        // car's z.
        Input.SetKey(KeyCode.W, true);
        float z = car.transform.position.z;
        Run(1f);
        Assert.InRange(z - car.transform.position.z, 75f, 80f);
        Assert.True(car.Score > 250);
        Assert.Equal(car.Score.ToString(), TextOf("GameDistanceText"));
        Assert.Equal(31f, Camera.main.orthographicSize, 2);
        Assert.Equal(1f, car.CarAudio.EngineSource.volume);
        Assert.Equal(car.transform.position.z, car.CamMapOverview.transform.position.z, 0);
    }

    [Fact]
    public void BrakingDrivesSlowerAndZoomsIn()
    {
        var car = StartRace();
        Input.SetKey(KeyCode.S, true);
        float z = car.transform.position.z;
        Run(1f);
        // Braking covers 40 to 43 units, zooms in to 23 and lowers engine volume to 0.7.
        Assert.InRange(z - car.transform.position.z, 40f, 43f);
        Assert.Equal(23f, Camera.main.orthographicSize, 2);
        Assert.Equal(0.7f, car.CarAudio.EngineSource.volume);
    }

    [Fact]
    public void SteeringTurnsAndAStraightCarRealignsToTheGrid()
    {
        var car = StartRace();
        // Three steps of A swing the nose left, with forward.x below -0.15. Half a second after
        // release, the heading is back within 0.01 of world forward.
        Input.SetKey(KeyCode.A, true);
        Step(3);
        Assert.True(car.transform.forward.x < -0.15f);
        Input.SetKey(KeyCode.A, false);
        Run(0.5f);
        Assert.True(Vector3.Distance(Vector3.forward, car.transform.forward) < 0.01f);
    }

    [Fact]
    public void DownSlidesWithTyreSmokeAndSqueal()
    {
        var car = StartRace();
        var smoke = car.GetComponentsInChildren<ParticleSystem>();
        // Within two steps DownArrow starts a slide, and every tyre smoke system and the tires
        // source play. Two steps after release, all of them have stopped.
        Input.SetKey(KeyCode.DownArrow, true);
        Step(2);
        Assert.True(car.CarMovement.IsSliding);
        Assert.All(smoke, p => Assert.True(p.isPlaying));
        Assert.True(car.CarAudio.TiresSource.isPlaying);
        Input.SetKey(KeyCode.DownArrow, false);
        Step(2);
        Assert.All(smoke, p => Assert.False(p.isPlaying));
        Assert.False(car.CarAudio.TiresSource.isPlaying);
    }

    [Fact]
    public void EngineStartPlaysTheDoorsThenTheEngine()
    {
        Load("Game");
        Step();
        // Doors and engine share this one source by changing its clip: DoorOpen at once, DoorClose
        // by 0.6 s, EngineStart by 1.1 s.
        var source = Find<PlayerCar>().GetComponent<AudioSource>();
        Assert.Equal("DoorOpen", source.clip.name);
        Run(0.6f);
        Assert.Equal("DoorClose", source.clip.name);
        Run(0.5f);
        Assert.Equal("EngineStart", source.clip.name);
    }

    [Fact]
    public void CheckpointAddsItsPointsWithAPopup()
    {
        var car = StartRace();
        int score = car.Score;
        // Moving the car to z -95 triggers a checkpoint. A single +200 popup appears and the score
        // grows by at least that much.
        car.transform.position = new Vector3(0, 0, -95);
        Step(2);
        var popup = Assert.Single(Go("ScoreList").GetComponentsInChildren<Text>());
        Assert.Equal("+200", popup.text);
        Assert.True(car.Score >= score + 200);
    }

    [Fact]
    public void LootAppearsWithAnArrowAndCollectingItPaysAndBringsACop()
    {
        var car = StartRace();
        // After 18 s, one loot lies under a LootSpawn and the car has 2 lives, so the extra life
        // from the pickup can be seen. The loot turns every step.
        Run(18f);
        Assert.Equal(2, car.Lifes);
        var loot = Assert.Single(FindAll<Loot>());
        Assert.NotNull(loot.transform.parent.GetComponent<LootSpawn>());
        Vector3 facing = loot.transform.forward;
        Step();
        Assert.NotEqual(facing, loot.transform.forward);
        var arrow = Assert.Single(Go("LootUI").GetComponentsInChildren<Image>());
        Assert.Equal(1f, arrow.color.a);
        // The arrow's drawn direction is its local up turned 45 degrees about z, and it must match
        // the direction of its local position.
        Vector3 pointing = arrow.transform.localRotation * Quaternion.AngleAxis(45, Vector3.forward) * Vector3.up;
        Assert.True(Vector3.Distance(arrow.transform.localPosition.normalized, pointing) < 0.01f);
        // Within 30 units of the loot, the arrow's alpha drops to 0.
        car.transform.position = loot.transform.position + new Vector3(0, 0, 30);
        Step();
        Assert.Equal(0f, arrow.color.a);
        car.transform.position = loot.transform.position;
        // The pickup shows +1000, restores lives to 3, plays the Loot clip, and removes the loot
        // and its arrow. A cop appears under DynamicGroup only after about a second.
        Step(2);
        Assert.Equal("+1000", Assert.Single(Go("ScoreList").GetComponentsInChildren<Text>()).text);
        Assert.Equal(3, car.Lifes);
        Assert.Equal("Loot", car.GetComponent<AudioSource>().clip.name);
        Assert.Empty(FindAll<Loot>());
        Assert.Empty(Go("LootUI").GetComponentsInChildren<Image>());
        Assert.Empty(FindAll<CopAI>());
        Run(1f);
        Assert.Equal("DynamicGroup", Assert.Single(FindAll<CopAI>()).transform.parent.name);
    }

    [Fact]
    public void AtMostThreeLootsLieAtOnceAndLivesStayAtThreeEvenWithTheArrowsHidden()
    {
        // A 0.1 s loot timer on difficulty 1 would fill the road, yet three loots lie there after
        // a second. With LootUI inactive the pickup still works, and lives stay capped at 3.
        RegisterGame(level => level.DifficultyLevels[1].LootTimer = 0.1f);
        var car = StartRace();
        Go("LootUI").SetActive(false);
        Run(1f);
        Assert.Equal(3, FindAll<Loot>().Length);
        car.transform.position = FindAll<Loot>()[0].transform.position;
        Step(2);
        Assert.Equal(3, car.Lifes);
    }

    [Fact]
    public void TrainingLootBringsNoCop()
    {
        // In training a collected loot still brings no cop after 1.5 s, which is longer than the
        // one second the normal pickup test waits.
        PlayerPrefs.SetInt("DifficultyLevel", 0);
        RegisterGame(level => level.DifficultyLevels[0].LootTimer = 0.1f);
        var car = StartRace();
        Run(0.2f);
        car.transform.position = FindAll<Loot>()[0].transform.position;
        Run(1.5f);
        Assert.Empty(FindAll<CopAI>());
    }

    [Fact]
    public void CopRegistersRaisesTheDistortionAndDestroysThePlayerOnContact()
    {
        var car = StartRace();
        // The cop is placed 60 units toward +z, behind the car, which drives toward -z. It
        // registers at once for one star, and distortion reaches 0.2 after about a second. At
        // agent speed 200 it catches the car within a second, which deactivates the car and ends
        // the game.
        var cop = SpawnCop(car.transform.position + new Vector3(0, 0, 60));
        Step();
        Assert.Equal(1, CopStars());
        Run(1.1f);
        Assert.Equal(0.2f, Find<AudioDistortionFilter>().distortionLevel, 2);
        cop.GetComponent<NavMeshAgent>().speed = 200;
        Run(1f);
        Assert.False(car.IsActive);
        Assert.True(Find<Level>().IsGameOver);
    }

    [Fact]
    public void CopExplodesOnACollisionObjectThatIsNotACar()
    {
        StartRace();
        // The cop placed on a stopped AI car survives because that obstacle is a car. The one at z
        // -1990 explodes, which leaves one cop, one star and distortion of 0.2.
        SpawnAI(900, 0).enabled = false;
        SpawnCop(new Vector3(900, 0, 0));
        SpawnCop(new Vector3(0, 0, -1990));
        Step(2);
        Assert.Single(FindAll<CopAI>());
        Assert.Equal(1, CopStars());
        Run(1.2f);
        Assert.Equal(0.2f, Find<AudioDistortionFilter>().distortionLevel, 2);
    }
}
