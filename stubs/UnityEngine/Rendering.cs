// Stand-in for the Unity engine (UnityEngine): rendering, audio, animation, particles and colliders.
// Nothing is drawn or played; each keeps what is set on it, and a clip or sound "plays" for its
// length on the virtual clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, so this never returns null; Unity returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge; Unity clamps or repeats
        /// them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot is dropped here, while a Unity sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public void SetColor(string name, Color c) { properties[name] = c; }
        public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float f) { properties[name] = f; }
        public void SetVector(string name, Vector3 v) { properties[name] = new Vector4(v.x, v.y, v.z, 0); }
        public void SetTexture(string name, Texture t) { properties[name] = t; }
        public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? v as Texture : null; }
        public void EnableKeyword(string k) { keywords.Add(k); }
        public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public int subMeshCount = 1;
        public bool isReadable = true;
        public int vertexCount { get { return vertices.Length; } }
        /// <summary>
        /// Every submesh index gives the whole triangles array; Unity gives only that submesh's
        /// triangles.
        /// </summary>
        public int[] GetTriangles(int submesh) { return triangles; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns the shared mesh itself; Unity gives the filter its own copy on
        /// first read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Material[] sharedMaterials = new Material[0];
        public int sortingOrder;
        public bool receiveShadows = true;
        public bool isPartOfStaticBatch;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public Rendering.LightProbeUsage lightProbeUsage;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage;
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        /// <summary>Like Unity, the first read gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material((Shader)null);
                else if (!ownMaterial) sharedMaterial = new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        public Material[] materials
        {
            // Each read copies every non-null material again; Unity makes the renderer's copies
            // once.
            get { for (int i = 0; i < sharedMaterials.Length; i++) if (sharedMaterials[i] != null) sharedMaterials[i] = new Material(sharedMaterials[i]); return sharedMaterials; }
            set { sharedMaterials = value; }
        }
        bool ownMaterial;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        /// <summary>A plain projection: the screen centre faces the camera, one unit a pixel.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(Screen.width / 2f + local.x, Screen.height / 2f + local.y, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + transform.rotation * new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor = Color.gray;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing and leaves dest as it was; Unity draws source into dest through the
        /// material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // Audio

    public class AudioClip : Object
    {
        public float length = 1f;
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        float startedAt = -1f;
        public bool isPlaying
        {
            get { return startedAt >= 0 && clip != null && (loop || (Time.realtimeSinceStartup - startedAt) * pitch < clip.length); }
        }
        public void Play() { startedAt = Time.realtimeSinceStartup; }
    }

    // Animation

    public enum WrapMode { Loop = 2 }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public float weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
    }

    /// <summary>Legacy animation: a played clip runs for its length (1 s by default) on
    /// scaled time; it moves nothing.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        AnimationState playing;
        float lastTime;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name gets a new state with a 1 s clip here; Unity gives null.
                if (!states.TryGetValue(name, out s))
                    states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }
        void Tick()
        {
            float now = Time.time;
            if (playing != null && playing.enabled)
            {
                playing.time += (now - lastTime) * playing.speed;
                if (playing.wrapMode != WrapMode.Loop && (playing.time >= playing.length || playing.time < 0)) playing.enabled = false;
            }
            lastTime = now;
        }
        public bool isPlaying { get { Tick(); return playing != null && playing.enabled; } }
        public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault() ?? "default"); }
        public bool Play(string name)
        {
            Tick();
            playing = this[name];
            playing.enabled = true;
            playing.time = playing.speed < 0 ? playing.length : 0;
            lastTime = Time.time;
            // Always true here; Unity returns false when the clip cannot be played.
            return true;
        }
        public void Stop() { if (playing != null) { playing.enabled = false; playing.time = 0; } }
        public void Stop(string name) { if (playing != null && playing.name == name) Stop(); }
        public void Rewind() { if (playing != null) playing.time = 0; }
        /// <summary>
        /// Empty here; Unity's Sample applies the current state to the object.
        /// </summary>
        public void Sample() { }
    }

    // Particles

    public class ParticleSystem : Component
    {
        bool playing;
        public int maxParticles = 1000;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public ColorOverLifetimeModule colorOverLifetime = new ColorOverLifetimeModule();

        public class MainModule { }
        public class ColorOverLifetimeModule { public bool enabled; public MinMaxGradient color = new MinMaxGradient(Color.white); }
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; color = Color.white; }
            public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient(g); }
        }
    }

    // Physics

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Rotation is left out, so a turned box keeps its unrotated extents; Unity's bounds grow
        /// to enclose the rotated box.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off }
    public enum LightProbeUsage { Off }
    public enum ReflectionProbeUsage { Off }
}
