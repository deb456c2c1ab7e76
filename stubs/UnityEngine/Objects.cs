// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and the plain components the game holds (Camera, BoxCollider, Rigidbody, Animator,
// renderers, audio, ScriptableObject). Engine (Engine.cs) runs their life cycle.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed || (o is Component c && c.gameObject.destroyed);
        /// A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        /// Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued for destruction; passing a component does nothing here,
            // while Unity removes that component from its object.
            if (obj is GameObject go)
                Engine.toDestroy.Add(go);
        }

        /// <summary>
        /// Marks the root of the object's hierarchy, so passing a child keeps the whole tree; Unity
        /// applies DontDestroyOnLoad only to root objects and logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).transform.Root.gameObject.keep = true;

        /// Components of active objects only; prefabs are never found.
        public static T[] FindObjectsOfType<T>() => Engine.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject Instantiate(GameObject original) => Engine.Wake(Engine.Copy(original));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.Wake(copy);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelf = true, keep, asset;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.live.Add(this);
        }

        /// An active object by name.
        public static GameObject Find(string name) => Engine.live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                Engine.Wake(this);
        }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// A behaviour added to a live active object at run time gets Awake at once.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = Add(new T());
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// This object first, then its children, active ones only.
        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy)
                return null;
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        /// <summary>
        /// A shallow copy, so reference-type fields such as lists or arrays stay shared with the
        /// original; Unity's Instantiate gives the copy its own serialized arrays and lists.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;

        internal override Component Clone()
        {
            var copy = (Behaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)?.Invoke(this, null);
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;
        internal Transform Root => parent == null ? this : parent.Root;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * Vector3.right;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        /// <summary>
        /// worldUp is ignored and the turn always takes world up, unlike Unity, which rolls the
        /// transform toward the given worldUp.
        /// </summary>
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position);
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// A perspective ray from the camera through a screen point (origin bottom-left, y up).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * half * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * half, 1);
            // The ray starts at the camera's position, while Unity starts it on the camera's near
            // clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// An axis-aligned box of the given size around its transform's position.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Rigidbody : Component { }

    public class Material : Object { }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class Sprite : Object { }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        /// <summary>
        /// Only records the name and nothing plays, unlike Unity, where a trigger drives the
        /// animator's state machine.
        /// </summary>
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object { }

    /// Plays nothing: logs the clip's name.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip?.name);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
