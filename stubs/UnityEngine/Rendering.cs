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
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32, RGB24, ARGB32 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader;
        public int renderQueue;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale = Vector2.one;
        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public void SetColor(string name, Color c) { properties[name] = c; }
        public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float f) { properties[name] = f; }
        public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) && v is float f ? f : 0f; }
        public void SetInt(string name, int i) { properties[name] = (float)i; }
        public void SetVector(string name, Vector4 v) { properties[name] = v; }
        public void SetVector(string name, Vector3 v) { properties[name] = new Vector4(v.x, v.y, v.z, 0); }
        public void SetTexture(string name, Texture t) { properties[name] = t; }
        public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? v as Texture : null; }
        public void SetTextureOffset(string name, Vector2 o) { properties[name + "_ST"] = o; }
        public Vector2 GetTextureOffset(string name) { object v; return properties.TryGetValue(name + "_ST", out v) && v is Vector2 o ? o : Vector2.zero; }
        public void EnableKeyword(string k) { keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
        public void CopyPropertiesFromMaterial(Material m) { foreach (var p in m.properties) properties[p.Key] = p.Value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public int subMeshCount = 1;
        public bool isReadable = true;
        public int vertexCount { get { return vertices.Length; } }
        public Bounds bounds;
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public int[] GetTriangles(int submesh) { return triangles; }
        public void SetTriangles(int[] t, int submesh) { triangles = t; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Material[] sharedMaterials = new Material[0];
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool receiveShadows = true;
        public bool isPartOfStaticBatch;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public Rendering.LightProbeUsage lightProbeUsage;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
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
            get { for (int i = 0; i < sharedMaterials.Length; i++) if (sharedMaterials[i] != null) sharedMaterials[i] = new Material(sharedMaterials[i]); return sharedMaterials; }
            set { sharedMaterials = value; }
        }
        bool ownMaterial;
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time = 1f; public void Clear() { } }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public static Camera main { get { return Engine.FindAll(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? Object.FindObjectOfType<Camera>(); } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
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
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public void Render() { }
    }

    public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static float fogDensity = 0.01f;
        public static FogMode fogMode = FogMode.Linear;
        public static Color ambientLight = Color.gray;
        public static Material skybox;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        public static int antiAliasing;
        public static void SetQualityLevel(int index) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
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
        public bool mute;
        public bool playOnAwake = true;
        float startedAt = -1f;
        public float time { get { return isPlaying ? (Time.realtimeSinceStartup - startedAt) * pitch : 0f; } set { startedAt = Time.realtimeSinceStartup - value / Mathf.Max(pitch, 0.01f); } }
        public bool isPlaying
        {
            get { return startedAt >= 0 && clip != null && (loop || (Time.realtimeSinceStartup - startedAt) * pitch < clip.length); }
        }
        public void Play() { startedAt = Time.realtimeSinceStartup; }
        public void PlayDelayed(float delay) { startedAt = Time.realtimeSinceStartup + delay; }
        public void Stop() { startedAt = -1f; }
        public void Pause() { startedAt = -1f; }
        public void UnPause() { Play(); }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { lastOneShot = c; }
        /// <summary>The clip last played once (a sound effect), for whoever asks.</summary>
        public AudioClip lastOneShot;
    }
    public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

    // Animation

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public bool legacy = true;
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
        public float normalizedTime { get { return time / length; } set { time = value * length; } }
    }

    /// <summary>Legacy animation: a played clip runs for its length (1 s unless a clip is added) on
    /// scaled time; it moves nothing.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        AnimationState playing;
        float lastTime;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                    states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
        public AnimationClip GetClip(string name) { return states.ContainsKey(name) ? states[name].clip : null; }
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
        public bool IsPlaying(string name) { return isPlaying && playing.name == name; }
        public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault() ?? "default"); }
        public bool Play(string name)
        {
            Tick();
            playing = this[name];
            playing.enabled = true;
            playing.time = playing.speed < 0 ? playing.length : 0;
            lastTime = Time.time;
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public void CrossFade(string name, float fade = 0.3f) { Play(name); }
        public void Stop() { if (playing != null) { playing.enabled = false; playing.time = 0; } }
        public void Stop(string name) { if (playing != null && playing.name == name) Stop(); }
        public void Rewind() { if (playing != null) playing.time = 0; }
        public void Rewind(string name) { this[name].time = 0; }
        public void Sample() { }
    }
    public enum PlayMode { StopSameLayer, StopAll }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool b && b; }
        public void Play(string state) { parameters["state"] = state; }
    }

    // Particles

    public class ParticleSystem : Component
    {
        bool playing;
        public int maxParticles = 1000;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public int particleCount { get { return 0; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
        public MainModule main = new MainModule();
        public EmissionModule emission = new EmissionModule();
        public ColorOverLifetimeModule colorOverLifetime = new ColorOverLifetimeModule();

        public class MainModule
        {
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve startSize = new MinMaxCurve(1f);
            public MinMaxCurve startSpeed = new MinMaxCurve(1f);
            public MinMaxCurve startLifetime = new MinMaxCurve(1f);
            public float duration = 1f;
            public bool loop;
            public int maxParticles = 1000;
            public float simulationSpeed = 1f;
        }
        public class EmissionModule { public bool enabled = true; public MinMaxCurve rateOverTime = new MinMaxCurve(10f); }
        public class ColorOverLifetimeModule { public bool enabled; public MinMaxGradient color = new MinMaxGradient(Color.white); }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float f) { return new MinMaxCurve(f); }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; color = Color.white; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
            public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient(g); }
        }
    }
    public class ParticleSystemRenderer : Renderer { }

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
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), transform.lossyScale * (radius * 2)); } }
    }
    public class Rigidbody : Component { public bool isKinematic; public bool useGravity = true; public Vector3 velocity; }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off, BlendProbes }
    public enum ReflectionProbeUsage { Off, BlendProbes }
}
