// Stand-in for the Unity engine (UnityEngine), not the engine: there is no renderer, only the members
// that src/, stubs/ and the start call, with Unity's lifecycle. Loop is the stand-in's own: it plays the
// engine's frame loop. WWW reads from the folder that the WWW_FOLDER environment variable names, when it
// is set; PlayerPrefs keeps its values in the file that PLAYERPREFS_FILE names (PlayerPrefs.txt if unset).
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine {
    public class Object {
        public static void Destroy (Object obj) {
            // Only a GameObject fits here, since the cast throws for a component, and it leaves
            // the scene at once with OnDisable but no OnDestroy, while Unity also destroys
            // components and delays the destruction to the end of the frame.
            GameObject go = (GameObject)obj;
            go.SetActive(false);
            Loop.objects.Remove(go);
        }

        // There is one scene and no scene loads.
        public static void DontDestroyOnLoad (Object target) { }

        public static T FindObjectOfType<T> () where T : Object {
            return Loop.objects.Where(go => go.activeSelf).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject () {
            Loop.objects.Add(this);
        }

        public T AddComponent<T> () where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf) (component as MonoBehaviour)?.Enable();
            return component;
        }

        public T GetComponent<T> () where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive (bool value) {
            if (value == activeSelf) return;
            activeSelf = value;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                if (value) behaviour.Enable();
                else behaviour.Call("OnDisable");
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public GUITexture guiTexture { get { return gameObject.GetComponent<GUITexture>(); } }
    }

    public class MonoBehaviour : Component {
        bool awoken;
        internal bool started;

        public static void print (object message) {
            Console.WriteLine(message);
        }

        public void Invoke (string methodName, float time) {
            Loop.invokes.Add((this, methodName, Time.time + time));
        }

        public void StartCoroutine (IEnumerator routine) {
            if (routine.MoveNext()) Loop.coroutines.Add((this, routine));
        }

        internal void Enable () {
            if (!awoken) {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        // Unity's messages are private methods, found by name on the class or its bases.
        internal void Call (string method) {
            for (Type type = GetType(); type != null; type = type.BaseType) {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null) {
                    info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class GUIText : Component {
        public string text;
    }

    public class GUITexture : Component {
        public Texture texture;
    }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture {
        public Texture2D (int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute (string header) { }
    }

    public static class Time {
        public static float time { get; internal set; }
    }

    public class WWW {
        static readonly HttpClient http = new HttpClient();
        readonly byte[] bytes;
        public string error { get; private set; }

        // Loads at once: the frame that the caller yields for is the wait.
        public WWW (string url) {
            try {
                string folder = Environment.GetEnvironmentVariable("WWW_FOLDER");
                if (string.IsNullOrEmpty(folder)) {
                    bytes = http.GetByteArrayAsync(url).Result;
                }
                else {
                    Uri uri = new Uri(url);
                    bytes = File.ReadAllBytes(Path.Combine(folder, uri.Host + uri.AbsolutePath));
                }
            }
            catch (Exception e) {
                error = e.GetBaseException().Message;
            }
        }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        // Width and height come from the PNG header; nothing is decoded.
        public Texture2D texture {
            get {
                if (bytes == null || bytes.Length < 24) return null;
                return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
            }
        }
    }

    public static class PlayerPrefs {
        static string file { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt"; } }

        static Dictionary<string, string> Read () {
            if (!File.Exists(file)) return new Dictionary<string, string>();
            return File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Write (string key, string value) {
            Dictionary<string, string> values = Read();
            values[key] = value;
            File.WriteAllLines(file, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        static string Get (string key) {
            string value;
            Read().TryGetValue(key, out value);
            return value;
        }

        public static void SetInt (string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat (string key, float value) { Write(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString (string key, string value) { Write(key, value); }

        public static int GetInt (string key, int defaultValue = 0) {
            string value = Get(key);
            // Values are stored as plain text, so reading a key that SetString or SetFloat stored
            // with a non-integer value throws FormatException here, while Unity returns the
            // default for a key of another type.
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat (string key, float defaultValue = 0) {
            string value = Get(key);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static string GetString (string key, string defaultValue = "") {
            return Get(key) ?? defaultValue;
        }
    }

    /// <summary>
    /// The stand-in's own, not Unity's: plays the engine's frame loop for the start and the tests.
    /// </summary>
    public static class Loop {
        public const float deltaTime = 0.25f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run (float seconds) {
            for (float end = Time.time + seconds; Time.time < end; Time.time += deltaTime) {
                Frame();
            }
        }

        /// <summary>Empties the scene: every object is destroyed and the clock goes back to 0.</summary>
        public static void Reset () {
            foreach (GameObject go in objects.ToList()) Object.Destroy(go);
            invokes.Clear();
            coroutines.Clear();
            Time.time = 0;
        }

        static bool Live (MonoBehaviour behaviour) {
            return behaviour.gameObject.activeSelf && objects.Contains(behaviour.gameObject);
        }

        static void Frame () {
            foreach (MonoBehaviour behaviour in objects.Where(go => go.activeSelf).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList()) {
                if (!behaviour.started && Live(behaviour)) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var invoke in invokes.Where(invoke => invoke.time <= Time.time).ToList()) {
                invokes.Remove(invoke);
                if (Live(invoke.owner)) invoke.owner.Call(invoke.method);
            }
            foreach (var coroutine in coroutines.ToList()) {
                // A routine whose object is inactive is paused and kept, resuming if the object is
                // activated again, while Unity stops an object's coroutines when it is
                // deactivated.
                if (Live(coroutine.owner) && !coroutine.routine.MoveNext()) coroutines.Remove(coroutine);
            }
        }
    }
}
