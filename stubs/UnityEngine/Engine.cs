// A plain stand-in for the Unity engine: the host side, with which the example builds scenes, holds keys
// and runs frames, and the plain box physics of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The scene builders, by build index.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        /// <summary>The keys the host holds; Input.GetKey reads them.</summary>
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static int scene = -1;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(GameObject target, string message, int frame)> animationEvents = new List<(GameObject, string, int)>();
        internal static int sceneToLoad = -1, frame, building;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>A prefab: kept out of the scene; Instantiate calls build and wakes what it made.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            var prefab = new GameObject("Prefab") { build = build };
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad and builds the scene.</summary>
        public static void Load(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Object.Destroy(go);
            Purge();
            scene = index;
            sceneToLoad = -1;
            building++;
            scenes[index]();
            building--;
            Wake();
        }

        internal static GameObject Build(Func<GameObject> build, Vector3? position)
        {
            building++;
            var go = build();
            if (position is Vector3 p) go.transform.position = p;
            building--;
            Wake();
            return go;
        }

        /// <summary>Awake, in the order of creation, for each script on an active object that has not had it.</summary>
        internal static void Wake()
        {
            if (building > 0) return;
            for (int i = 0; i < objects.Count; i++)
                foreach (var s in Scripts(objects[i], s => !s.awoken))
                {
                    s.awoken = true;
                    s.Send("Awake");
                }
        }

        static MonoBehaviour[] Scripts(GameObject go, Func<MonoBehaviour, bool> which) => go.activeInHierarchy
            ? go.components.OfType<MonoBehaviour>().Where(s => !s.destroyed && which(s)).ToArray()
            : Array.Empty<MonoBehaviour>();

        /// <summary>Start for the scripts that have not had it, then the message to every started, enabled script.</summary>
        static void Run(string message)
        {
            for (int i = 0; i < objects.Count; i++)
                foreach (var s in Scripts(objects[i], s => s.awoken && s.enabled && !s.started))
                {
                    s.started = true;
                    s.Send("Start");
                }
            for (int i = 0; i < objects.Count; i++)
                foreach (var s in Scripts(objects[i], s => s.started && s.enabled)) s.Send(message);
        }

        /// <summary>One frame of Time.deltaTime, with a fixed step for each 0.02 s it brings.</summary>
        public static void Frame()
        {
            frame++;
            for (int step = 0; step < MathF.Round(Time.deltaTime / Time.fixedDeltaTime); step++)
            {
                Run("FixedUpdate");
                PhysicsStep();
            }
            Run("Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.frame == frame) continue;
                if (!c.owner) c.done = true;
                else if ((c.wait -= Time.deltaTime) < 1e-4f) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var e in animationEvents.Where(e => e.frame < frame).ToList())
            {
                animationEvents.Remove(e);
                foreach (var s in Scripts(e.target, s => true)) s.Send(e.message);
            }
            Run("LateUpdate");
            Purge();
            if (sceneToLoad >= 0) Load(sceneToLoad);
        }

        static void Purge()
        {
            objects.RemoveAll(g => g.destroyed);
            foreach (var g in objects)
            {
                g.components.RemoveAll(c => c.destroyed);
                g.transform.children.RemoveAll(t => t.destroyed);
            }
        }

        internal static IEnumerable<Collider2D> Colliders() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed);

        internal static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x - 1e-4f && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y - 1e-4f;

        /// <summary>
        /// Gravity and velocity move each body; a body that then overlaps a solid collider of another object
        /// is pushed out along the axis where it overlaps least, and its velocity on that axis is set to 0.
        /// Then OnTriggerEnter2D and OnTriggerExit2D for the pairs, at least one a trigger, that start or stop
        /// overlapping.
        /// </summary>
        static void PhysicsStep()
        {
            var live = Colliders().ToList();
            foreach (var body in live.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b != null).Distinct().ToList())
            {
                body.velocity.y -= 9.81f * Time.fixedDeltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
                foreach (var own in live.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                    foreach (var other in live.Where(c => c.gameObject != body.gameObject && !c.isTrigger && Overlap(own.bounds, c.bounds)))
                    {
                        Bounds a = own.bounds, b = other.bounds;
                        float dx = a.center.x - b.center.x, dy = a.center.y - b.center.y;
                        float px = a.extents.x + b.extents.x - Math.Abs(dx), py = a.extents.y + b.extents.y - Math.Abs(dy);
                        if (px < py)
                        {
                            body.transform.position += new Vector3(Math.Sign(dx) * px, 0);
                            body.velocity.x = 0;
                        }
                        else
                        {
                            body.transform.position += new Vector3(0, Math.Sign(dy) * py);
                            body.velocity.y = 0;
                        }
                    }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && Overlap(live[i].bounds, live[j].bounds)) now.Add((live[i], live[j]));
            foreach (var (a, b) in now.Except(touching)) Touch(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in touching.Except(now)) Touch(a, b, "OnTriggerExit2D");
            touching = now;
        }

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            foreach (var (to, other) in new[] { (a, b), (b, a) })
                foreach (var s in Scripts(to.gameObject, s => true))
                    s.Send(message, other);
        }
    }
}
