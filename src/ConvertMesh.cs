/*
 * On Awake, hands every renderer under this object to MaterialManager for conversion to its shared
 * vertex-colour material.
 */
using UnityEngine;

public class ConvertMesh : MonoBehaviour
{
    void Awake()
    {
        var renderers = GetComponentsInChildren<Renderer>();
        MaterialManager.Instance.ConvertObjectsToOneMaterial(renderers);
    }
}
