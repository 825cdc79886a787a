// Stand-in for the engine (not the engine itself): cameras, sprites, textures, materials,
// particles, 2D colliders, sound and JSON, as far as the scripts call them. Nothing is drawn or
// heard: the host's screen lists what would be.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            name = "RenderTexture";
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The sprite takes its texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public class Material : Object
    {
        public Material()
        {
        }

        /// <summary>
        /// A copy of source, under its name.
        /// </summary>
        public Material(Material source) => name = source.name;

        public void SetFloat(string propertyName, float value)
        {
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// The camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>
        /// Screen and world units are the same here, so a point on the screen is that point.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        Vector2? drawSize;

        public Sprite sprite { get; set; }

        /// <summary>
        /// The sprite's size in world units unless set.
        /// </summary>
        public Vector2 size
        {
            get => drawSize ?? (sprite == null ? Vector2.zero : sprite.rect.size / sprite.pixelsPerUnit);
            set => drawSize = value;
        }

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class ParticleSystem : Component
    {
        public MainModule main => new MainModule(this);

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get => system.duration;
                set => system.duration = value;
            }
        }

        float duration = 5;
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// A box of size, centred on its object, scaled with it.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal bool Holds(Vector2 point)
        {
            var scale = transform.lossyScale;
            var centre = transform.position;
            return Math.Abs(point.x - centre.x) <= size.x * Math.Abs(scale.x) / 2 &&
                   Math.Abs(point.y - centre.y) <= size.y * Math.Abs(scale.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every active box collider whose box holds the point.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
            Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled && c.Holds(origin))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// A blank clip of lengthSamples / frequency seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>
    /// A clip plays for its length of game time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        float startedAt = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => clip != null && time < clip.length;
        public float time => Host.time - startedAt;

        /// <summary>
        /// Raised as a source starts to play, for the host to show the sound.
        /// </summary>
        public static event Action<AudioSource> Started = source => { };

        public void Play()
        {
            startedAt = Host.time;
            Started(this);
        }
        public void Stop() => startedAt = float.NegativeInfinity;

        internal override void EngineStart()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    /// <summary>
    /// The public fields of [Serializable] classes, through System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } },
        };

        static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var p in info.Properties.ToList())
            {
                var field = info.Type.GetField(p.Name, flags);
                if (field == null || field.IsNotSerialized || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    info.Properties.Remove(p);
                }
            }
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
