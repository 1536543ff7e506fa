/*
 * Batches scene objects onto one shared vertex-colour material. Each converted renderer gets a
 * copy of its mesh whose vertex colours hold the old material's colour, or the texture pixel under
 * each vertex's UV. That copy and SharedMaterial then replace the originals. Initialization runs
 * once, from Awake or from the first Instance access, whichever comes first. It also subscribes to
 * level loading, so SkinnedMeshesPrepared records whether the loaded level has a MaterialChanger.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MaterialManager : MonoBehaviour
{
    private static MaterialManager _instance;
    public Material SharedMaterial { get; private set; }
    private bool initialized = false;
    public bool SkinnedMeshesPrepared { get; private set; }

    public static MaterialManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<MaterialManager>();

            // Initialising here covers callers that reach Instance before this object's Awake has
            // run, and the flag keeps the event from being subscribed twice.
            if (!_instance.initialized)
                _instance.Initialize();

            return _instance;
        }
    }


    void Awake()
    {
        if (!initialized)
            Initialize();
    }


    void Initialize()
    {
        SharedMaterial = new Material(Shader.Find("CustomMobile/VertexColor"));
        LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoadIsDone;

        initialized = true;
    }

    public void ConvertMaterials()
    {
        PrepareFbxSceneElements();
    }

    void HandleOnLevelLoadIsDone(int levelID)
    {
        var materialChanger = FindObjectOfType<MaterialChanger>();
        SkinnedMeshesPrepared = materialChanger != null;
    }


    void PrepareFbxSceneElements()
    {
        // Every renderer under each SceneElementFbx is converted, whatever its shader.
        var fbxes = FindObjectsOfType<SceneElementFbx>();
        foreach (var fbx in fbxes)
        {
            var renderers = fbx.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                var newMesh = GetColorizedMesh(renderer);

                if (newMesh == null) continue;

                ReplaceMesh(renderer, newMesh);
                renderer.material = SharedMaterial;
            }
        }
    }

    public void ConvertObjectsToOneMaterial(Renderer[] renderers)
    {
        foreach (var renderer in renderers)
        {
            // Renderers inside a Brick are left alone.
            if (renderer.GetComponentInParent<Brick>() != null)
                continue;

            // Only non-static renderers with a single material are converted. The first two
            // shaders convert even when textured, while Standard and Tex+Col convert only without
            // a main texture.
            if (!renderer.isPartOfStaticBatch && renderer.materials.Length == 1)
            {
                if (renderer.material.shader.name == "Mobile/Diffuse(Color-mat)"
                    || renderer.material.shader.name == "CustomMobile/Col (Diffuse)"
                    || (renderer.material.shader.name == "Standard" && renderer.material.mainTexture == null)
                    || (renderer.material.shader.name == "CustomMobile/Tex+Col (Diffuse)" && renderer.material.mainTexture == null))
                {
                    var newMesh = GetColorizedMesh(renderer);
                    if (newMesh == null) continue;

                    ReplaceMesh(renderer, newMesh);
                    renderer.material = SharedMaterial;
                }
            }
        }
    }


    /// <summary>
    /// Returns null, leaving the renderer unchanged, when the material has neither _Color nor
    /// _MainTex, or when the mesh can't be read from script.
    /// </summary>
    static Mesh GetColorizedMesh(Renderer renderer)
    {
        if (renderer.material == null
            || (!renderer.material.HasProperty("_Color") && !renderer.material.HasProperty("_MainTex")))
            return null;

        var skinnedMesh = renderer as SkinnedMeshRenderer;

        var originalMesh = skinnedMesh ? skinnedMesh.sharedMesh : renderer.GetComponent<MeshFilter>().sharedMesh;
        if (!originalMesh.isReadable)
        {
            Debug.LogWarning(renderer.gameObject.name + ": mesh is not readable, cannot prepare batching!");
            return null;
        }

        // The copy is edited, so the original asset and other objects that share it keep their
        // mesh.
        var clonedMesh = Instantiate(originalMesh);
        var colors = new Color[originalMesh.vertexCount];

        var texture = renderer.material.HasProperty("_MainTex") ? (Texture2D)renderer.material.mainTexture : null;
        if (texture)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                // Each vertex takes the pixel under its UV, e.g. UV (0.5, 0.25) on a 256x128
                // texture reads pixel (128, 32).
                var x = (int)(clonedMesh.uv[i].x * texture.width);
                var y = (int)(clonedMesh.uv[i].y * texture.height);

                var colorForThisVertex = texture.GetPixel(x, y);

                colors[i] = colorForThisVertex;
            }
        }
        else
        {
            var overrideColor = renderer.material.color;
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = overrideColor;
            }

            clonedMesh.colors = colors;
        }

        clonedMesh.colors = colors;

        return clonedMesh;
    }


    /// <summary>
    /// Skinned renderers take the mesh directly, and plain renderers take it through their
    /// MeshFilter; nothing changes if there is no MeshFilter.
    /// </summary>
    static void ReplaceMesh(Renderer renderer, Mesh newMesh)
    {
        var skinnedRenderer = renderer as SkinnedMeshRenderer;
        if (skinnedRenderer)
        {
            skinnedRenderer.sharedMesh = newMesh;
        }
        else
        {
            var meshFilter = renderer.GetComponent<MeshFilter>();
            if (meshFilter)
            {
                meshFilter.sharedMesh = newMesh;
            }
        }
    }
}
