// Stand-in for the rest of the Unity engine that the game's scripts call: time, input, preferences,
// settings, camera, GUI, audio, effects, resources and scene loading. Plain, with no rendering or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { timeScale = 1f; deltaTime = 0f; time = 0f; frameCount = 0; }
    }

    public enum KeyCode { A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, Return, F6 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> _changed = new Dictionary<KeyCode, int>();
        private static bool _mouseButton;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && changedThisFrame(key); }
        public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && changedThisFrame(key); }
        public static bool GetMouseButton(int button) { return button == 0 && _mouseButton; }

        private static bool changedThisFrame(KeyCode key)
        {
            int frame;
            return _changed.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        /// <summary>Host: presses or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? _held.Add(key) : _held.Remove(key)) _changed[key] = Time.frameCount + 1;
        }

        /// <summary>Host: the left mouse button and the cursor's screen position.</summary>
        public static void SetMouse(bool pressed, Vector3 position)
        {
            _mouseButton = pressed;
            mousePosition = position;
        }

        internal static void Reset() { _held.Clear(); _changed.Clear(); _mouseButton = false; mousePosition = Vector3.zero; }
    }

    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static string _file;
        private static Store _store;

        /// <summary>The preferences kept in the data folder, read again when the folder changes.</summary>
        private static Store store
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != _file)
                {
                    _file = file;
                    _store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return _store;
            }
        }

        private static void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonSerializer.Serialize(_store));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return store.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return store.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { store.Ints[key] = value; save(); }
        public static void SetString(string key, string value) { store.Strings[key] = value; save(); }

        internal static void Reload() { _file = null; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        private static string _dataPath = Path.Combine(Environment.CurrentDirectory, "data");

        /// <summary>The data folder; the host sets it (tests use a temporary folder).</summary>
        public static string persistentDataPath
        {
            get { return _dataPath; }
            set { _dataPath = value; Directory.CreateDirectory(value); }
        }
    }

    /// <summary>The quality level, kept in the data folder beside the preferences from one run to the next; 4 before any choice.</summary>
    public static class QualitySettings
    {
        public static int vSyncCount;

        private static string file { get { return Path.Combine(Application.persistentDataPath, "QualityLevel.txt"); } }

        public static int GetQualityLevel() { return File.Exists(file) ? int.Parse(File.ReadAllText(file)) : 4; }

        public static void SetQualityLevel(int index)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, index.ToString());
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    /// <summary>An orthographic camera looking along its forward.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.tag == "MainCamera"); }
        }

        private float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.right * ((position.x - Screen.width / 2f) * unitsPerPixel)
                + transform.up * ((position.y - Screen.height / 2f) * unitsPerPixel) + transform.forward * position.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = 2f * orthographicSize, width = height * Screen.width / Screen.height;
            return new Vector3(local.x / width + 0.5f, local.y / height + 0.5f, local.z);
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The labels drawn this frame, for the host to print.</summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style) { Labels.Add(text); }
    }

    // The editor's drawing: nothing to draw here.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool _playing;

        public bool isPlaying { get { return _playing; } }

        // A disabled source does not play, as in the engine.
        public void Play() { _playing = enabled; }
        public void Stop() { _playing = false; }
    }

    public class AudioDistortionFilter : Behaviour
    {
        public float distortionLevel;
    }

    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying { get { return _playing; } }

        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class Light : Behaviour
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.LoadResource(path); }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.ActiveScene }; }
    }
}
