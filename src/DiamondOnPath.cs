/*
 * A collectible diamond placed at a fixed percentage of the level path. ShowOnPath finds the brick
 * at that depth and reveals the diamond once the brick's show animation finishes. Touching it
 * disables the collider, reports its ID to SceneDiamondsRewardManager and plays a fade-and-grow
 * before Hide. Hide also drops the brick subscription.
 */
using UnityEngine;
using System.Collections;

public class DiamondOnPath : MonoBehaviour
{
    int myPercentOfPath;
    int myID;

    Transform trans;
    Animation anim;
    Collider coll;
    Color c0;
    Color c1;
    Vector3 s1;
    Vector3 s2;
    Material mat;

    Brick currentBrick;

    public void Init(int showOnPercent, int id)
    {
        trans = transform;
        myPercentOfPath = showOnPercent;
        myID = id;
        anim = GetComponentInChildren<Animation>();
        coll = GetComponent<BoxCollider>();
        coll.enabled = false;
        // The first renderer's material copy is given to all the others, so fading mat fades every
        // part.
        foreach (MeshRenderer rend in GetComponentsInChildren<MeshRenderer>())
        {
            if (mat == null)
            {
                mat = rend.material;
            }
            else
            {
                rend.material = mat;
            }
        }
        c1 = mat.color;
        c0 = c1;
        c0.a = 0;
        s1 = trans.localScale;
        // AnimHide grows the diamond to four times its size while fading it to the transparent c0.
        s2 = s1 * 4f;
    }

    public void ShowOnPath()
    {
        // Example: a path length of 150 at 20 percent gives depth 30; the product is truncated.
        int depth = (int)(LevelManager.Instance.currentLevelInfo.pathLength * (myPercentOfPath * 0.01f));
        currentBrick = SceneLookManager.Instance.GetBrickWithDepth(depth);

        if (currentBrick.myBehaviourType != Brick.BrickType.OneStep)
        {
            // Diamonds sit only on OneStep bricks; any other type hands over to its next target
            // brick.
            currentBrick = currentBrick.GetTargetNextBrick();
        }
        trans.position = currentBrick.posCenter + currentBrick.trans.up * 0.75f;

        trans.rotation = currentBrick.trans.rotation;

        if (currentBrick.animShowType == Brick.BrickAnimType.nothing)
        {
            HandleShowBrick();
        }
        else
        {
            currentBrick.OnShowBrickAnimCompleted += HandleShowBrick;
        }
    }

    public void Hide()
    {
        if (currentBrick != null)
        {
            currentBrick.OnShowBrickAnimCompleted -= HandleShowBrick;
            currentBrick = null;
        }
        anim.Stop();
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider c)
    {
        // The collider is turned off first, so one touch counts only once.
        coll.enabled = false;
        if (currentBrick == null)
        {
            // A diamond that is already hidden has no brick and gives no reward.
            return;
        }
        SceneDiamondsRewardManager.Instance.AddDiamondOnPath(myID, ParticlesManager.Instance.MainWorldToCameraWorldPosition(currentBrick.trans.position));
        SoundManager.Instance.Play(SoundManager.Sound.diamondCollect);

        StartCoroutine("AnimHide");
    }

    IEnumerator AnimHide()
    {
        float factor = 0;
        float speed = 3.2f;
        do
        {
            // At speed 3.2, the fade lasts about 0.31 seconds.
            factor += Time.unscaledDeltaTime * speed;
            mat.color = Color.Lerp(c1, c0, factor);
            trans.localScale = Vector3.Lerp(s1, s2, factor);
            yield return null;
        } while (factor < 1);
        Hide();
    }

    void HandleShowBrick()
    {
        trans.localScale = s1;
        coll.enabled = true;
        mat.color = c1;
        gameObject.SetActive(true);
        anim.Play("Idle");
    }
}
