/*
 * Has MaterialManager convert materials when this object wakes.
 */
using UnityEngine;

public class MaterialChanger : MonoBehaviour 
{
    void Awake()
    {
        MaterialManager.Instance.ConvertMaterials();
    }
}
