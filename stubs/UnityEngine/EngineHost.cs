// Stand-in for the Unity engine's player loop, scene loading and object lifetime. Not part of the engine's
// API: it is the handle the host (example/ and tests/) drives, in place of the engine's own runtime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly HashSet<Tuple<int, int>> _contacts = new HashSet<Tuple<int, int>>();
        private static bool _building;
        private static bool _buildingPrefab;
        private static string _pendingScene;

        /// <summary>Game seconds of one frame at time scale 1.</summary>
        public static float FrameStep = 0.02f;

        public static string ActiveScene { get; private set; }

        /// <summary>How many scenes have been loaded, so that the host sees a scene loaded again.</summary>
        public static int SceneLoads { get; private set; }

        /// <summary>Exceptions the scripts threw; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Forgets every object, scene, resource, input and time; PlayerPrefs and the quality level come from the data folder.</summary>
        public static void Reset()
        {
            clearScene();
            _scenes.Clear(); _resources.Clear(); Errors.Clear();
            _pendingScene = null; ActiveScene = null;
            Time.Reset(); Input.Reset(); InControl.InputManager.Reset(); PlayerPrefs.Reload();
            UI.Button.Selected = null;
            // The fixed seed repeats the same random sequence after every reset; Unity seeds its
            // generator differently at each start.
            Random.InitState(0);
        }

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        public static void RegisterResource(string name, Object asset) { _resources[name] = asset; }

        internal static Object LoadResource(string name)
        {
            Object asset;
            return _resources.TryGetValue(name, out asset) ? asset : null;
        }

        /// <summary>Builds an object out of the scene (a prefab): it is not found, woken or updated until instantiated.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            _buildingPrefab = true;
            try { return build(); }
            finally { _buildingPrefab = false; }
        }

        /// <summary>Replaces every object with the registered scene, then wakes its objects in the order they were made.</summary>
        public static void LoadScene(string name)
        {
            clearScene();
            ActiveScene = name;
            SceneLoads++;
            _building = true;
            try { _scenes[name](); }
            finally { _building = false; }
            foreach (var g in _objects.ToList()) Wake(g, false);
        }

        private static void clearScene()
        {
            foreach (var g in _objects.ToList()) DestroyNow(g);
            _objects.Clear(); _destroys.Clear(); _coroutines.Clear(); _contacts.Clear(); GUI.Labels.Clear();
        }

        internal static void RequestScene(string name) { _pendingScene = name; }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) frame();
        }

        /// <summary>Steps frames until the given game seconds have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 0.0001f;
            while (Time.time < end) frame();
        }

        private static void frame()
        {
            Time.Advance(FrameStep);
            runStarts();
            // Every frame advances time by FrameStep and sends FixedUpdate exactly once. In Unity,
            // frame length varies and FixedUpdate runs on its own fixed clock, zero or more times
            // per frame.
            send("FixedUpdate");
            NavMeshAgent.MoveAll(SceneObjects());
            contacts();
            runStarts();
            send("Update");
            runCoroutines();
            send("LateUpdate");
            GUI.Labels.Clear();
            send("OnGUI");
            foreach (var d in _destroys.Where(d => d.Value <= Time.time).ToList())
            {
                _destroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g.Destroyed); }

        internal static bool AddToScene(GameObject g)
        {
            if (_buildingPrefab) return false;
            _objects.Add(g);
            return true;
        }

        private static IEnumerable<MonoBehaviour> behaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).ToList()
                .SelectMany(g => g.Components.OfType<MonoBehaviour>().ToList()).Where(b => !b.Destroyed);
        }

        private static void send(string message)
        {
            foreach (var b in behaviours())
            {
                if (b.enabled && b.Started && !b.Destroyed && b.gameObject.activeInHierarchy) b.SendMessage(message, null);
            }
        }

        private static void runStarts()
        {
            foreach (var b in behaviours())
            {
                if (b.enabled && b.Awoken && !b.Started)
                {
                    b.Started = true;
                    b.SendMessage("Start", null);
                }
            }
        }

        /// <summary>Runs Awake on the object's scripts (and its children's) unless a scene is being built or it is asleep.</summary>
        internal static void Wake(GameObject g, bool children)
        {
            if (_building || !g.InScene || g.Destroyed || !g.activeInHierarchy) return;
            foreach (var b in g.Components.OfType<MonoBehaviour>().ToList())
            {
                if (b.Awoken || b.Destroyed) continue;
                b.Awoken = true;
                b.SendMessage("Awake", null);
            }
            if (children)
            {
                foreach (var child in g.transform.Children.ToList()) Wake(child.gameObject, true);
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj != null) _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var c = obj as Component;
            if (c != null)
            {
                c.gameObject.Components.Remove(c);
                c.Destroyed = true;
                return;
            }
            var g = (GameObject)obj;
            g.transform.AttachTo(null);
            destroyTree(g);
        }

        private static void destroyTree(GameObject g)
        {
            foreach (var child in g.transform.Children.ToList()) destroyTree(child.gameObject);
            g.Destroyed = true;
            foreach (var c in g.Components) c.Destroyed = true;
            _objects.Remove(g);
        }

        /// <summary>Copies an object, or the object of a component, with its children and its components' public fields.</summary>
        internal static Object Clone(Object original, bool posed, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = copyTree(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList()) copyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (posed)
            {
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }
            Wake(copy, true);
            return map[original];
        }

        private static GameObject copyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (!source.activeSelf) copy.SetActive(false);
            if (parent != null) copy.transform.AttachTo(parent.transform);
            foreach (var c in source.Components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.Components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.Children) copyTree(child.gameObject, copy, map);
            return copy;
        }

        private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in from.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                // Only public fields whose type, or array element type, is a value type, string or
                // engine object are copied. Lists and other serializable classes keep the new
                // component's defaults, unlike Unity's Instantiate, which also copies those and
                // fields marked SerializeField.
                if (!(t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))) continue;
                object value = f.GetValue(from);
                var array = value as Array;
                if (array != null)
                {
                    array = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(remap(array.GetValue(i), map), i);
                    value = array;
                }
                f.SetValue(to, remap(value, map));
            }
        }

        private static object remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            Object copy;
            return o != null && map.TryGetValue(o, out copy) ? copy : value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine, StartedFrame = Time.frameCount };
            if (resume(co)) _coroutines.Add(co);
            return co;
        }

        /// <summary>Moves the coroutine to its next yield; false when it has ended.</summary>
        private static bool resume(Coroutine co)
        {
            bool more;
            try { more = co.Routine.MoveNext(); }
            catch (Exception e)
            {
                LogException(e, co.Owner.GetType().Name + " coroutine");
                return false;
            }
            if (!more) return false;
            var wait = co.Routine.Current as WaitForSeconds;
            co.ResumeAt = wait == null ? 0f : Time.time + wait.Seconds;
            return true;
        }

        private static void runCoroutines()
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.Owner.Destroyed || co.Owner.gameObject.Destroyed || !co.Owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(co);
                    continue;
                }
                if (co.StartedFrame == Time.frameCount || co.ResumeAt > Time.time) continue;
                if (!resume(co)) _coroutines.Remove(co);
            }
        }

        /// <summary>Sends OnTriggerEnter or OnCollisionEnter to both objects when two colliders begin to overlap.</summary>
        private static void contacts()
        {
            // Contacts are tested by overlap of the stubbed colliders, and only Enter messages are
            // sent. Unity also sends OnTriggerStay, OnTriggerExit, OnCollisionStay and
            // OnCollisionExit.
            var colliders = Colliders().ToList();
            var moving = colliders.Select(c => c.attachedRigidbody != null).ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (!moving[i] && !moving[j])) continue;
                    var key = Tuple.Create(a.GetInstanceID(), b.GetInstanceID());
                    if (!a.Overlaps(b))
                    {
                        _contacts.Remove(key);
                    }
                    else if (_contacts.Add(key) && !a.Destroyed && !b.Destroyed)
                    {
                        bool trigger = a.isTrigger || b.isTrigger;
                        sendContact(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision(b));
                        sendContact(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision(a));
                    }
                }
            }
        }

        // As in the engine, contacts reach disabled scripts too.
        private static void sendContact(GameObject g, string message, object argument)
        {
            foreach (var b in g.Components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.Destroyed && b.Awoken) b.SendMessage(message, argument);
            }
        }

        internal static IEnumerable<Collider> Colliders()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<Collider>());
        }

        internal static void LogException(Exception e, string where)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }
    }
}
