using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own data folder and the example's scenes on a fresh engine stand-in.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Application.persistentDataPath = Data;
        EngineHost.Reset();
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Errors);
        Directory.Delete(Data, true);
    }

    protected static string Scene { get { return EngineHost.ActiveScene; } }
    protected static void Load(string scene) { EngineHost.LoadScene(scene); }
    protected static void Step(int frames = 1) { EngineHost.Step(frames); }
    protected static void Run(float seconds) { EngineHost.Run(seconds); }
    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    protected static T[] FindAll<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
    protected static GameObject Go(string name) { return GameObject.Find(name); }
    protected static string TextOf(string name) { return Go(name).GetComponent<Text>().text; }

    protected static void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        Step();
        Input.SetKey(key, false);
        Step();
    }

    /// <summary>The Game scene with the level's settings changed before it wakes.</summary>
    protected static void RegisterGame(Action<Level> change)
    {
        EngineHost.RegisterScene("Game", () =>
        {
            Scenes.Game();
            change(Object.FindObjectOfType<Level>());
        });
    }

    /// <summary>Loads the Game scene and runs the countdown; the player car is driving.</summary>
    protected static PlayerCar StartRace()
    {
        Load("Game");
        Run(3.1f);
        return Find<PlayerCar>();
    }

    protected static AICar SpawnAI(float x, float z)
    {
        var car = (GameObject)Object.Instantiate(Find<Level>().CarTemplates[0], new Vector3(x, 0, z), Quaternion.identity);
        return car.GetComponent<AICar>();
    }

    protected static CopAI SpawnCop(Vector3 position)
    {
        var cop = (GameObject)Object.Instantiate(Go("LootSpawn").GetComponent<LootSpawn>().CopTemplate, position, Quaternion.identity);
        return cop.GetComponent<CopAI>();
    }

    protected static int CopStars() { return Go("CopStarList").GetComponentsInChildren<Image>().Length; }
}
