// A plain stand-in for the Unity engine: box physics, sprites, animation, sound, UI and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Moved by the engine's physics step: gravity, then velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>An axis-aligned box around its transform's world position.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds => new Bounds(new Vector3(transform.position.x + offset.x, transform.position.y + offset.y), size);
    }

    /// <summary>The same box as Collider2D.</summary>
    public class CapsuleCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>Sweeps the box along an axis; the first collider met on a layer in the mask, or none.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var swept = new Bounds(new Vector3(origin.x + direction.x * distance / 2, origin.y + direction.y * distance / 2),
                new Vector3(size.x + Math.Abs(direction.x) * distance, size.y + Math.Abs(direction.y) * distance));
            return new RaycastHit2D { collider = Engine.Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Engine.Overlap(swept, c.bounds)) };
        }
    }

    /// <summary>Draws nothing.</summary>
    public class SpriteRenderer : Behaviour
    {
        public Color color;
        public bool flipX;
    }

    /// <summary>Records the triggers set; a placeholder clip's event, named in clipEvents under the trigger that plays it,
    /// is sent to the object's scripts on the next frame.</summary>
    public class Animator : Component
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        public readonly Dictionary<string, string> clipEvents = new Dictionary<string, string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (clipEvents.TryGetValue(name, out var message)) Engine.animationEvents.Add((gameObject, message, Engine.frame));
        }
    }

    /// <summary>A blank placeholder.</summary>
    public class AudioClip : Object { }

    /// <summary>Makes no sound; counts what it played.</summary>
    public class AudioSource : Component
    {
        public float pitch = 1;
        public int plays;
        public void Play() => plays++;
        public void PlayOneShot(AudioClip clip) => plays++;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public float maxValue = 1;
        /// <summary>Clamped between 0 and maxValue.</summary>
        public float value { get => current; set => current = Math.Clamp(value, 0, maxValue); }
    }

    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
