// Stand-in for the Unity engine (UnityEngine): renderers, audio, particles, 2D physics and the camera.
// Nothing is drawn or heard, and no contacts are computed: the host delivers a collision with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Components hold plain fields in place of drawing, audio and physics: Engine.Step moves
    /// bodies, OverlapBox tests axis-aligned boxes, and contacts exist only as host-built
    /// Collision2D objects.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Color color = Color.white;

        public Material(Shader shader)
        {
            name = shader?.name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    /// <summary>Placeholder art: a sprite has only its name here.</summary>
    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        Material instance;
        public Material sharedMaterial;
        public bool enabled = true;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get => instance ??= sharedMaterial == null ? null : new Material(sharedMaterial);
            set => instance = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A sound; length is how long it plays, in seconds.</summary>
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        float playStart;
        float oneShotEnd;
        bool playing;

        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        /// <summary>Every one-shot this source played, with its volume.</summary>
        public readonly List<(AudioClip clip, float volume)> oneShots = new List<(AudioClip, float)>();

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - playStart < clip.length)
            || Time.unscaledTime < oneShotEnd;

        public void Play()
        {
            playing = true;
            playStart = Time.unscaledTime;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            oneShots.Add((clip, volumeScale));
            oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + clip.length);
        }
    }

    public class ParticleSystem : Component
    {
        bool playing = true;

        public bool isPlaying => playing && gameObject.activeInHierarchy;

        public void Play() => playing = true;

        /// <summary>Stops emitting and sends OnParticleSystemStopped to its object.</summary>
        public void Stop()
        {
            // The message goes out at once here; Unity sends it only when the stop action is
            // Callback and the last particle is gone.
            playing = false;
            SendMessage("OnParticleSystemStopped");
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float mass = 1;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }

        /// <summary>The force at a point also turns the body about its position.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 point, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 arm = point - position;
            // Torque is divided by mass about the body's position here, where Unity uses
            // rotational inertia about the centre of mass.
            angularVelocity += (arm.x * force.y - arm.y * force.x) / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }

        /// <summary>
        /// Bodies move once per frame by scaled frame time, with no gravity, drag or contact
        /// response, unlike Unity's fixed-step simulation.
        /// </summary>
        internal void Move(float dt)
        {
            if (!isKinematic)
            {
                position += velocity * dt;
                transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>The world box this collider covers.</summary>
        internal virtual (Vector2 min, Vector2 max) Bounds()
        {
            Vector2 p = transform.position;
            return (p + offset, p + offset);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override (Vector2 min, Vector2 max) Bounds()
        {
            // The box ignores rotation here; Unity's collider bounds enclose the rotated box.
            Vector2 centre = transform.TransformPoint(offset);
            Vector2 half = Vector3.Scale(size, transform.localScale) / 2;
            return (centre - half, centre + half);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override (Vector2 min, Vector2 max) Bounds()
        {
            Vector2[] world = points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
            return (new Vector2(world.Min(p => p.x), world.Min(p => p.y)), new Vector2(world.Max(p => p.x), world.Max(p => p.y)));
        }
    }

    public static class Physics2D
    {
        /// <summary>The first enabled collider whose bounds overlap the box (angle is not used).</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle)
        {
            Vector2 min = point - size / 2;
            Vector2 max = point + size / 2;
            return Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c =>
            {
                if (!c.enabled)
                {
                    return false;
                }
                (Vector2 cMin, Vector2 cMax) = c.Bounds();
                return cMin.x <= max.x && cMax.x >= min.x && cMin.y <= max.y && cMax.y >= min.y;
            });
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>A contact with another object, as the host delivers it.</summary>
    public class Collision2D
    {
        readonly ContactPoint2D[] contacts;

        public Collision2D(GameObject other, params Vector2[] points)
        {
            gameObject = other;
            contacts = points.Select(p => new ContactPoint2D { point = p }).ToArray();
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public float aspect => (float)Screen.width / Screen.height;
    }
}
