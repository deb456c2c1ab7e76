// Stand-in for the Unity player: the frame loop, scenes, Instantiate's copy, Physics.Raycast, and
// the engine's statics (Input, Time, Screen, PlayerPrefs, Debug, Application, SceneManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// Drives the scripts as the Unity player does; the host calls Load and Frame.
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        static bool building;

        /// Takes a prefab out of the scene: it is never awake, updated or found, only copied.
        public static GameObject MakeAsset(GameObject prefab)
        {
            prefab.asset = true;
            live.Remove(prefab);
            foreach (var child in prefab.transform.children)
                MakeAsset(child.gameObject);
            return prefab;
        }

        /// Builds the scene whole, then wakes its active behaviours in creation order. Objects
        /// kept by DontDestroyOnLoad stay unless everything goes (a new launch).
        public static void Load(string scene, bool everything = false)
        {
            SceneManager.pending = null;
            foreach (var go in live.ToList())
                if (everything || !go.transform.Root.gameObject.keep)
                    Kill(go);
            building = true;
            SceneManager.scenes[scene]();
            building = false;
            foreach (var go in live.ToList())
                if (go.activeInHierarchy)
                    AwakeAll(go);
        }

        /// One frame: Start before a behaviour's first Update, then destruction and scene loading.
        public static void Frame()
        {
            // Only Start and Update run each frame; Unity also calls LateUpdate, FixedUpdate and
            // OnEnable, which never run here.
            foreach (var behaviour in live.ToList().SelectMany(go => go.components.OfType<Behaviour>().ToList()))
            {
                if (!behaviour.awoken || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                    continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Run(behaviour, "Start");
                }
                Run(behaviour, "Update");
            }
            foreach (var go in toDestroy.ToList())
                Kill(go);
            toDestroy.Clear();
            if (SceneManager.pending != null)
                Load(SceneManager.pending);
        }

        static void Run(Behaviour behaviour, string method)
        {
            try { behaviour.Call(method); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static void AwakeAll(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<Behaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Run(behaviour, "Awake");
            }
        }

        internal static GameObject Wake(GameObject go)
        {
            if (!building && !go.asset && go.activeInHierarchy)
            {
                AwakeAll(go);
                foreach (var child in go.transform.children.ToList())
                    Wake(child.gameObject);
            }
            return go;
        }

        /// <summary>
        /// Marks the hierarchy destroyed without calling OnDestroy or OnDisable on its behaviours,
        /// unlike Unity, which calls them.
        /// </summary>
        static void Kill(GameObject go)
        {
            if (go.destroyed)
                return;
            go.destroyed = true;
            live.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
            foreach (var child in go.transform.children.ToList())
                Kill(child.gameObject);
        }

        /// A copy of the whole hierarchy; fields that point into the original point into the copy.
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, null, map);
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object target && map.TryGetValue(target, out var mapped))
                            field.SetValue(component, mapped);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            foreach (var component in original.components)
                map[component] = component is Transform ? copy.transform : copy.Add(component.Clone());
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.SetParent(parent, false);
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// The nearest enabled BoxCollider of an active object whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
                    continue;
                // The box stays axis-aligned at the transform's position, ignoring the rotation,
                // scale and centre offset that Unity's BoxCollider applies.
                Vector3 low = box.transform.position - box.size / 2, high = box.transform.position + box.size / 2;
                // near starts at 0, so a ray whose origin lies inside a box hits it at distance 0,
                // unlike Unity, which does not detect colliders that contain the ray's origin.
                float near = 0, far = hit.transform == null ? maxDistance : hit.distance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float origin = ray.origin[axis], direction = ray.direction[axis];
                    if (Math.Abs(direction) < 1e-6f)
                    {
                        if (origin < low[axis] || origin > high[axis])
                            near = float.MaxValue;
                        continue;
                    }
                    float t1 = (low[axis] - origin) / direction, t2 = (high[axis] - origin) / direction;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                    hit = new RaycastHit { transform = box.transform, point = ray.GetPoint(near), distance = near };
            }
            return hit.transform != null;
        }
    }

    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    /// The host sets the mouse and key state for each frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseHeld, mouseUp;
        public static KeyCode keyDown;
        /// <summary>
        /// Only button 0 ever reports; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        /// <summary>
        /// Only one key can be down in a frame here, whereas Unity tracks each key separately.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 800 by 600, unlike Unity, which reports the actual screen or window size.
        /// </summary>
        public static int width = 800, height = 600;
    }

    /// Kept in a text file (UNITY_PLAYERPREFS, by default in the home folder), read on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity_playerprefs");

        static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
        public static void DeleteAll() => Values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, unlike Unity, which reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// Each scene's builder, registered by the host.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        /// Takes effect at the end of the frame.
        public static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name))
                pending = name;
            else
                Debug.LogError("Scene '" + name + "' is not registered");
        }
    }
}
