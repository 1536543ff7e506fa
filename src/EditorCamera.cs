/*
 * A camera marker kept only while editing: once the game is playing, its Awake destroys its
 * object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorCamera : MonoBehaviour
{
    void Awake()
    {
        if (Application.isPlaying)
        {
            Debug.LogWarning("Destroy EditorCamera");
            Destroy(gameObject);
        }
    }
}
