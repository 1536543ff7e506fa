/*
 * Holds the level info, brick texture, colours and previews for one level.
 */
using UnityEngine;

public class LevelInfoData : MonoBehaviour
{
    public LevelInfo levelInfo;
    public BrickTextureInfo brickTextureInfo;
    public LevelColorInfo levelColorInfo;
    public Sprite spritePreview;
    public GameObject preview3dObject;
}
