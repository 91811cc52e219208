// A plain stand-in for the Unity engine: objects, components, scripts and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>False for null and for destroyed objects.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        internal virtual void Kill() => destroyed = true;

        /// <summary>Takes effect at once; the object leaves the scene's lists at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            // Marks the object, its components and its children as destroyed at once, so the
            // object tests as null right away. In Unity, destruction waits until after the current
            // Update loop.
            if (o) o.Kill();
        }

        /// <summary>
        /// Calls the prefab's build again rather than copying original, so changes made to original
        /// after Engine.Prefab do not carry over. An object made with new GameObject has no build
        /// to call. Unity clones any object as it stands.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Engine.Build(original.build, null);

        /// <summary>
        /// The rotation argument is ignored here.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Build(original.build, position);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> build;
        internal bool kept;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            Engine.Wake();
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Checks inactive children too, unlike Unity's default, which returns only components on
        /// active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T GetComponentInParent<T>()
        {
            var found = GetComponent<T>();
            return found == null && transform.parent != null ? transform.parent.gameObject.GetComponentInParent<T>() : found;
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (var c in components) c.Kill();
            foreach (var child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>World position is the parent's plus the local one; no rotation or scale maths.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation => Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent != null ? parent.position + localPosition : localPosition;
            set => localPosition = parent != null ? value - parent.position : value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine, frame = Engine.frame };
            c.Step();
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }

        /// <summary>Calls the message's method by name, public or private, when the script has one.</summary>
        internal void Send(string message, Collider2D other = null)
        {
            var key = (GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    other is null ? Type.EmptyTypes : new[] { typeof(Collider2D) }, null);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, other is null ? null : new object[] { other }, null);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            if (routine.MoveNext()) wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            else done = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
