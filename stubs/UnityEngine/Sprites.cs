// Stand-in for Unity's textures, sprites, WWW and renderers (no drawing: the state the scripts read back).
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; }
        public Rect rect { get; }
        public Vector2 pivot { get; }
        public float pixelsPerUnit { get; }
        public bool packed => false;
        public Bounds bounds => new Bounds(new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y) / pixelsPerUnit,
            new Vector3(rect.width, rect.height) / pixelsPerUnit);

        // A blank sprite one unit square (Resources' placeholder); Create sets every field.
        internal Sprite() : this(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(50, 50), 100) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = pivot;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        // pivot is normalized (0..1 of rect); the sprite keeps it in pixels like Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight) =>
            new Sprite(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit);
    }

    // Reads a file:// URL at once; a PNG gives a texture of its header's size.
    public class WWW : YieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = path == null ? "Unsupported URL " + url : "Couldn't open file " + path;
        }

        public bool isDone => true;
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public Texture2D texture => textureNonReadable;

        // A new texture each read, as in Unity; data that is not a PNG gives Unity's 8x8 placeholder.
        public Texture2D textureNonReadable
        {
            get
            {
                if (error != null) return null;
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        int BigEndian(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

        internal override bool KeepWaiting => !isDone;

        public void Dispose() { }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        Material shared;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get => shared ??= new Material(); set => shared = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class SpriteMask : Renderer { }

    // Play(state) keeps the state name; playingState (not Unity API) lets tests read it back.
    public sealed class Animator : Behaviour
    {
        public string playingState { get; private set; }
        public void Play(string stateName) => playingState = stateName;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => Set(true);
        public void Stop() => Set(false);

        void Set(bool playing)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = playing;
        }
    }
}
