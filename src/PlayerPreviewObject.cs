using UnityEngine;

/// <summary>
/// The ball shown on the level select board; PlaySprite is the play icon drawn on it.
/// </summary>
public class PlayerPreviewObject : MonoBehaviour
{
    public Transform PlaySprite;
}
