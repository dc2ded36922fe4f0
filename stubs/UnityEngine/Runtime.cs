// Stand-in for Unity: time, application, logging, PlayerPrefs, Resources, scenes and the plain
// components (renderers, audio, animator, colliders, camera). There is no art here: textures,
// sprites, audio clips and animator controllers are blank placeholders named by their path, and
// audio is a device that prints what it plays.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        private static Stopwatch _clock = Stopwatch.StartNew();
        private static float _lastFrame;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;

        internal static void Restart() { _clock = Stopwatch.StartNew(); time = 0; deltaTime = 0; _lastFrame = 0; }

        internal static void BeginFrame()
        {
            var now = realtimeSinceStartup;
            // deltaTime and time are real elapsed seconds here and timeScale is never applied,
            // unlike Unity, where both are scaled by Time.timeScale.
            deltaTime = now - _lastFrame;
            _lastFrame = now;
            time = now;
        }
    }

    public static class Application
    {
        public static string version = "1.0";

        /// <summary>A folder on this machine; the variable ALVIMEX_DATA_PATH points it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("ALVIMEX_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Alvimex");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Engine.Quit();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("exception: " + e);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept only in memory for this process and nothing is written to disk, unlike
        /// Unity, where PlayerPrefs persist between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// The host registers each prefab the scripts load, by its path under Resources. A prefab
        /// is an asset: it is in no scene and its scripts never wake.
        /// </summary>
        public static void Register(string path, Func<GameObject> build)
        {
            bool wasLoading = Engine.Loading;
            Engine.Loading = true;
            try
            {
                var prefab = build();
                Engine.roots.Remove(prefab.transform);
                _prefabs[path] = prefab;
            }
            finally { Engine.Loading = wasLoading; }
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, null);

        private static Object Load(string path, Type type)
        {
            if (_prefabs.TryGetValue(path, out var prefab)) return prefab;
            if (type == typeof(GameObject)) return null;
            // A path with no registered prefab gives a new blank asset named by the path (a
            // GameObject request gives null), unlike Unity, where Resources.Load returns null when
            // no asset is at the path.
            if (type == null)
                type = path.StartsWith("Animaciones/") ? typeof(RuntimeAnimatorController)
                    : path.StartsWith("Audio/") ? typeof(AudioClip) : typeof(Texture2D);
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = path;
            return asset;
        }
    }

    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object { }
    public sealed class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color = Color.white;
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled = true;
        /// <summary>Each renderer has its own material instance.</summary>
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true after Play until Stop is called, since nothing plays out; in
            // Unity it turns false once a non-looping clip ends.
            isPlaying = clip != null;
            if (clip != null) Console.WriteLine("sound: " + clip.name);
        }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot != null) Console.WriteLine("sound: " + shot.name);
        }

        public void Stop() => isPlaying = false;
    }

    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>The last state played; no animation is run.</summary>
        public string CurrentState { get; private set; }
        public void Play(string stateName) => CurrentState = stateName;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public sealed class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>The ray goes to whatever the pointer is on.</summary>
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, position - transform.position) { pointed = Input.pointerTarget };
    }

    public static class Physics
    {
        /// <summary>Hits the collider of the object under the pointer, when the ray is the pointer's.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            // The ray's direction and maxDistance are ignored and the hit point is the object's
            // position, unlike Unity, which tests colliders along the ray up to maxDistance and
            // reports the point on the surface.
            var target = ray.pointed;
            if (!target || !target.activeInHierarchy) return false;
            var collider = target.GetComponent<Collider>();
            if (collider == null || !collider.enabled) return false;
            hit = new RaycastHit { collider = collider, point = target.transform.position, distance = Vector3.Distance(ray.origin, target.transform.position) };
            return true;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        internal static string pending;
        private static string _active = "";

        /// <summary>The host registers a builder for each scene the code loads.</summary>
        public static void Register(string name, Action build) => _builders[name] = build;

        /// <summary>Loads at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string name)
        {
            if (!_builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            pending = name;
        }

        public static Scene GetActiveScene() => new Scene { name = _active };

        /// <summary>Ends the current scene's objects, but those kept by DontDestroyOnLoad, and builds the new one.</summary>
        internal static void LoadNow()
        {
            var name = pending;
            pending = null;
            foreach (var root in Engine.roots.ToList())
                if (!root.gameObject.keepOnLoad) Engine.DestroyNow(root.gameObject);
            _active = name;
            Engine.Loading = true;
            try { _builders[name](); }
            finally { Engine.Loading = false; }
            Engine.AwakeAll();
            Console.WriteLine("scene: " + name);
        }
    }
}
