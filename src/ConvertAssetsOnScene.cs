/*
 * Converts the meshes in the scene to one shared atlas material. Submeshes whose material has a
 * colour but no texture get all their vertices mapped to the atlas UV whose palette colour is
 * closest. The submeshes are then merged into one, drawn with sharedMaterial.
 */
using UnityEngine;

public class ConvertAssetsOnScene : MonoBehaviour
{
    public Texture2D mapTexture;
    public Material sharedMaterial;

    public System.Collections.Generic.List<ColorUvPair> colorUvPairs;

    [System.Serializable]
    public struct ColorUvPair
    {
        public Color color;
        public Vector2 uv;
    }

    void ConvertMeshes()
    {
        MeshFilter[] meshesFilters = FindObjectsOfType<MeshFilter>();
        foreach (MeshFilter meshFilter in meshesFilters)
        {
            // Reading .mesh and .materials gives this renderer its own copies, so the edits don't
            // reach other objects using the same assets.
            Mesh mesh = meshFilter.mesh;
            MeshRenderer meshRenderer = meshFilter.GetComponent<MeshRenderer>();

            if (mesh == null || meshRenderer == null)
            {
                Debug.LogWarning(meshFilter.gameObject.name + " has either no mesh or mesh renderer, skipping.");
                continue;
            }

            int materialCount = meshRenderer.materials.Length;
            int subMeshCount = mesh.subMeshCount;

            // Submesh i is paired with material i, so when the counts differ the object is left
            // unchanged.
            if (subMeshCount != materialCount)
            {
                Debug.LogWarning(meshFilter.gameObject.name + ": subMeshCount doesn't match materialCount, skipping.");
                continue;
            }

            // A mesh without UVs starts from all-zero coordinates, which textured submeshes keep.
            Vector2[] uvs = mesh.uv.Length > 0 ? mesh.uv : new Vector2[mesh.vertexCount];
            for (int i = 0; i < materialCount; ++i)
            {
                Material mat = meshRenderer.materials[i];

                if (mat.HasProperty("_Color"))
                {
                    if (!mat.HasProperty("_MainTex") || mat.mainTexture == null)
                    {
                        int[] triangles = mesh.GetTriangles(i);
                        Vector2 uv = GetTextureCoords(mat.color);
                        foreach (var triangleVertex in triangles)
                        {
                            // A vertex shared by several submeshes keeps the UV of the last
                            // submesh that touches it.
                            uvs[triangleVertex] = uv;
                        }
                    }
                }
            }

            // Reduces the mesh to one submesh that holds the triangles of all of them.
            int[] allTriangles = mesh.triangles;
            meshRenderer.sharedMaterials = new Material[1] { sharedMaterial };
            mesh.subMeshCount = 1;
            mesh.triangles = allTriangles;
            mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Picks the palette entry with the smallest sum of absolute RGB differences, ignoring alpha;
    /// e.g. (1,0,0) against (0.9,0.1,0) scores 0.2. Ties keep the earlier entry, and an empty list
    /// throws on colorUvPairs[0].
    /// </summary>
    Vector2 GetTextureCoords(Color color)
    {
        float minDist = float.PositiveInfinity;
        Vector2 minUv = colorUvPairs[0].uv;
        float dist;
        for (int l = 0; l < colorUvPairs.Count; l++)
        {
            dist = Mathf.Abs(color.r - colorUvPairs[l].color.r) +
                Mathf.Abs(color.g - colorUvPairs[l].color.g) +
                Mathf.Abs(color.b - colorUvPairs[l].color.b);
            if (dist < minDist)
            {
                minDist = dist;
                minUv = colorUvPairs[l].uv;
            }
        }
        return minUv;
    }
}
