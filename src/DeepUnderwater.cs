/*
 * Sends the camera's rendered image through a material built from the underwater shader each
 * frame, and destroys that material with the component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeepUnderwater : MonoBehaviour
{
    private Material material;
    public Shader underwater;
    public Texture causticTex;
    void Awake()
    {
        material = new Material(underwater);        
    }
    void OnDestroy()
    {
        DestroyImmediate(material);
    }
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
