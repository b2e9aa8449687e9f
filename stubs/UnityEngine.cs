// Stand-in for the Unity engine: only the members that the scripts call, plus the player loop
// (Engine) that a host drives with frames, clicks and keys on game time. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion { public static Quaternion identity; }

    public enum KeyCode { Escape }

    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.components.Clear();
            copy.components.AddRange(original.components.Select(c => c.Clone(copy)));
            copy.transform.position = position;
            copy.SetActive(original.activeSelf);
            copy.components.ForEach(c => Engine.Call(c, "Awake"));
            return copy;
        }

        /// <summary>
        /// Only a GameObject is removed, at once and in the middle of the frame, and a component
        /// passed in is ignored. Unity removes a component that is passed to Destroy, and it delays
        /// all destruction until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.objects.Remove(obj as GameObject);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform => GetComponent<Transform>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component { public Vector3 position, localScale = new Vector3(1, 1, 1); }

    public class SpriteRenderer : Component { public Sprite sprite; }

    // A unit box around the object's position.
    public class Collider2D : Component { public bool enabled = true; }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Engine.heard.Add(AudioListener.volume > 0 ? clip.name : clip.name + " (silent)");
    }

    public class Camera : Component
    {
        public float aspect;
        /// <summary>
        /// Takes the first active object with a Camera. Unity's Camera.main looks for an enabled
        /// camera tagged MainCamera, and this stub has no tags.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public record WaitForSeconds(float seconds);

    public static class AudioListener { public static float volume; }

    public static class Time { public static float timeScale; }

    public static class Screen { public static int sleepTimeout; }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Application { public static void Quit() => Engine.quit = true; }

    public static class Input { public static bool GetKeyDown(KeyCode key) => Engine.key == key; }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, int> values;

        internal static void Open(string file)
        {
            path = file;
            values = File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();
        }

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void Save() => File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
    }

    // The player loop: what the Unity player does between the scenes, the scripts and the input.
    public static class Engine
    {
        public static readonly List<(string name, Action build)> scenes = new();
        public static readonly List<GameObject> objects = new();
        public static readonly List<string> heard = new();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> routines = new();
        static readonly HashSet<Component> started = new();
        internal static int active, pending;
        static double time;
        internal static KeyCode? key;
        public static bool quit;

        public static void Reset(string playerPrefsFile)
        {
            scenes.Clear(); objects.Clear(); heard.Clear(); routines.Clear(); started.Clear();
            active = pending = -1;
            time = 0;
            quit = false;
            AudioListener.volume = Time.timeScale = 1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            PlayerPrefs.Open(playerPrefsFile);
        }

        // One frame: game time goes on by dt, a click at the given point (mouse down and up), a key down for this frame.
        public static void Frame(float dt, Vector3? click = null, KeyCode? keyDown = null)
        {
            time += dt * Time.timeScale;
            key = keyDown;
            var hit = objects.FirstOrDefault(o => o.activeSelf && o.GetComponent<Collider2D>() is { enabled: true } && click is Vector3 p
                && Math.Max(Math.Abs(p.x - o.transform.position.x), Math.Abs(p.y - o.transform.position.y)) <= 0.5f);
            hit?.components.ForEach(c => Call(c, "OnMouseDown"));
            hit?.components.ForEach(c => Call(c, "OnMouseUp"));
            Behaviours().ForEach(b => Call(b, "Update"));
            foreach (var r in routines.Where(r => r.due <= time).ToList())
            {
                routines.Remove(r);
                // A routine is dropped only when its object has been removed. Unity also stops
                // coroutines when their object is deactivated, which this stub does not do.
                if (objects.Contains(r.owner.gameObject)) Resume(r.owner, r.routine);
            }
            key = null;
            while (pending >= 0) Load();
            foreach (var b in Behaviours().Where(started.Add)) Call(b, "Start");
        }

        static void Load()
        {
            active = pending;
            pending = -1;
            objects.RemoveAll(o => !o.kept);
            var before = objects.Count;
            scenes[active].build();
            // Awake is called on the components of every new object, inactive ones included. Unity
            // waits to call Awake on an inactive object until that object is first activated.
            objects.Skip(before).SelectMany(o => o.components).ToList().ForEach(c => Call(c, "Awake"));
        }

        static List<Component> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Call(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(int buildIndex, string name);

    public static class SceneManager
    {
        /// <summary>
        /// An unknown name gives -1, which leaves no scene pending and prints nothing. Unity logs
        /// an error instead.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.pending = Engine.scenes.FindIndex(s => s.name == sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene(Engine.active, Engine.scenes[Engine.active].name);
    }
}
