// Stand-in for the Unity engine: only the members this project calls, and a plain player loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine {
    public class Object {
        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target);
    }

    public class GameObject : Object {
        public string name;
        public bool activeSelf = true;
        public Transform transform;
        private readonly List<Component> components = new();
        /// <summary>
        /// Every object here gets a RectTransform, unlike Unity, where a plain GameObject gets a
        /// Transform.
        /// </summary>
        public GameObject(string name) { this.name = name; transform = AddComponent<RectTransform>(); }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component {
        public Vector3 position;
        public Transform parent;
        /// <summary>
        /// In this stub SetParent only stores the parent; Unity also re-parents the hierarchy and
        /// by default keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent) => parent = newParent;
    }

    public class RectTransform : Transform { }
    public class Behaviour : Component { }
    public class Canvas : Behaviour { }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
    }

    public class Camera : Behaviour {
        public static Camera main;
        public float orthographicSize = 5;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        /// <summary>
        /// In this stub only an unrotated orthographic camera is modelled, unlike Unity, which also
        /// handles rotation and perspective.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 p) {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * width, c.y + (p.y - 0.5f) * height, c.z + p.z);
        }
    }

    public static class Screen { public static int width = 480, height = 800; }

    public class Animator : Behaviour {
        /// <summary>
        /// In this stub Play only prints the state name, unlike Unity, which plays it.
        /// </summary>
        public void Play(string stateName) => Console.WriteLine("[" + gameObject.name + "] animation " + stateName);
    }

    public class AudioSource : Behaviour {
        public bool isPlaying, mute;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    /// <summary>
    /// In this stub the constructor discards its values, unlike Unity's Rect, which stores them.
    /// </summary>
    public struct Rect { public Rect(float x, float y, float width, float height) { } }

    public static class PlayerPrefs {
        /// <summary>
        /// In this stub values are written to a text file only on Save, unlike Unity, which also
        /// saves them when the application quits.
        /// </summary>
        private static readonly string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        private static Dictionary<string, string> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.ContainsKey(key) ? int.Parse(values[key]) : 0;
        public static string GetString(string key) => values.ContainsKey(key) ? values[key] : "";
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        public static int targetFrameRate;
        public static bool hasQuit;
        public static string persistentDataPath = AppContext.BaseDirectory, dataPath = AppContext.BaseDirectory;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { hasQuit = true; Console.WriteLine("[application] quit"); }
        public static void OpenURL(string url) => Console.WriteLine("[application] open " + url);
    }

    public static class Time { public static float time; }

    public enum KeyCode { Escape, K }

    public static class Input {
        // Stand-in only: the key pressed between frames, down in the next frame.
        public static KeyCode? pressed;
        internal static KeyCode? down;
        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public class WaitForSeconds { public float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

    public class WaitForEndOfFrame { }

    // Finished when constructed: the request is made at once.
    public class WWW {
        private static readonly HttpClient client = new();
        public string text, error;
        public WWW(string url) {
            try {
                HttpResponseMessage response = client.GetAsync(url).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = response.StatusCode.ToString();
            }
            catch (Exception e) {
                error = e.Message;
            }
        }
    }

    // Nothing is rendered here: the pixels read are blank.
    public class Texture2D {
        private readonly int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public byte[] EncodeToPNG() {
            var stream = new MemoryStream();
            new Image<Rgba32>(width, height).SaveAsPng(stream);
            return stream.ToArray();
        }
    }

    // Stand-in only: the player loop, which Unity runs itself.
    public static class Engine {
        internal static List<MonoBehaviour> behaviours = new();
        internal static HashSet<Object> kept = new();
        private static HashSet<MonoBehaviour> started = new();
        private static List<(IEnumerator routine, float due)> coroutines = new();
        private static int frame;
        internal static void Step(IEnumerator routine) {
            if (routine.MoveNext()) coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        public static void PlayFrame() {
            // In this stub time advances a fixed 1/60 second per frame, unlike Unity, which
            // follows the real clock.
            Time.time = ++frame / 60f;
            Input.down = Input.pressed;
            Input.pressed = null;
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.activeSelf).ToList()) {
                if (started.Add(b)) Call(b, "Start");
                Call(b, "Update");
                Call(b, "LateUpdate");
            }
            // In this stub coroutines resume after every LateUpdate, unlike Unity, which resumes
            // WaitForSeconds between Update and LateUpdate.
            foreach (var c in coroutines.Where(c => c.due <= Time.time).ToList()) {
                coroutines.Remove(c);
                Step(c.routine);
            }
            Input.down = null;
        }

        public static void LoadScene() {
            behaviours.RemoveAll(b => !kept.Contains(b.gameObject));
            coroutines.Clear();
            frame = 0;
        }

        private static void Call(MonoBehaviour b, string method) {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour { public string text = ""; }
    public class Toggle : Behaviour { public bool isOn; }
    public class InputField : Behaviour { public string text = ""; }
}
