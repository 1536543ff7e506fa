/*
 * Turns a loaded level into a white, fading hard mode, but only when GameManager reports hard mode
 * during Awake. Initialize groups bricks by arrayDepth and finds the first depth that has a turn
 * brick. It then moves copies of the scenery materials onto fade shaders and hides the bricks past
 * that depth. Each frame Update feeds the ball position to those shaders as the fade center. With
 * useTransition set, GameTimer steps start PaintItBlack, which shrinks the fade radii to zero and
 * then deactivates the scenery.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HardModeManager : MonoBehaviour
{
    /// <summary>
    /// Radii in world units around the ball. The shaders receive their squares, 6400 and 40000.
    /// </summary>
    const float FadeDistanceNear = 80f;
    const float FadeDistanceFar = 200f;

    Transform ballParent;
    Camera mainCamera;

    Shader darkShaderTexture;
    Shader darkShaderVertexColor;
    Shader darkShaderColor;
    Shader darkShaderDiffuse;
    Shader darkShaderSpecular;
    Shader darkShaderCaustic;
    /// <summary>
    /// Smallest arrayDepth key, counting up from 0, whose brick has a turnBrick. Stays 0 if the
    /// loop finds none.
    /// </summary>
    int firstTurnBrickId;

    [SerializeField]
    GameObject bricksParent;
    [SerializeField]
    GameObject sceneryParent;
    [SerializeField]
    GameObject sceneElementsParent;
    [SerializeField]
    bool useTransition;

    /// <summary>
    /// Set at the start of Initialize. Update and OnDisable do nothing before then.
    /// </summary>
    bool initialized;
    /// <summary>
    /// Makes sure PaintItBlack starts at most once.
    /// </summary>
    bool transitionStarted;
    static HardModeManager _instance;

    Color baseClearColor;
    /// <summary>
    /// Parallel lists: index i of changedLevelMaterials holds the copy made from index i of
    /// originalLevelMaterials.
    /// </summary>
    List<Material> originalLevelMaterials;
    List<Material> changedLevelMaterials;

    /// <summary>
    /// bricks keeps the first brick met for each arrayDepth after sorting. duplicateBricks keeps
    /// the second one, and any further bricks at that depth are dropped.
    /// </summary>
    Dictionary<int, Brick> bricks;
    Dictionary<int, Brick> duplicateBricks;

    void Awake()
    {
        // Outside hard mode Initialize is never subscribed, so initialized stays false and Update
        // returns at once.
        if (GameManager.Instance.UseHardMode)
        {
            LevelManager.Instance.OnLevelLoadIsDone += Initialize;
        }
    }

    void OnDisable()
    {
        // Prevent race conditions: this object might get disabled before it got initialized, causing a nullref below.
        if (!initialized)
            return;

        if (mainCamera != null)
        {
            mainCamera.backgroundColor = baseClearColor;
        }

        // If this brave script hasn't been destroyed, unsubscribe from OnStep
        LevelManager lm = LevelManager.Instance;
        if (lm != null)
            lm.OnLevelLoadIsDone -= Initialize;

        GameTimer gt = GameTimer.Instance;
        if (gt != null)
            gt.OnStep -= HandleOnStep;        
    }

    void OnDestroy()
    {
        // Destroyed before the level load finished: OnDisable returned early, so unsubscribe here.
        LevelManager lm = LevelManager.Instance;
        if (lm != null)
            lm.OnLevelLoadIsDone -= Initialize;
    }

    /// <summary>
    /// Runs when LevelManager finishes loading, and ignores its int argument. Needs scene objects
    /// named BallsParent and Main Camera.
    /// </summary>
    void Initialize(int unused)
    {
        initialized = true;

        ballParent = GameObject.Find("BallsParent").transform;
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Saved so OnDisable can restore it after SetHardMode paints the background white.
        baseClearColor = mainCamera.backgroundColor;

        darkShaderTexture = Shader.Find("Custom/Dark Mode Fade/Unlit Texture");
        darkShaderColor = Shader.Find("Custom/Dark Mode Fade/Unlit Color");
        darkShaderVertexColor = Shader.Find("Custom/Dark Mode Fade/Vertex Color");
        darkShaderDiffuse = Shader.Find("Custom/Dark Mode Fade/Diffuse");
        darkShaderSpecular = Shader.Find("Custom/Dark Mode Fade/Specular");
        darkShaderCaustic = Shader.Find("Custom/Dark Mode Fade/Caustic");

        List<Brick> tmpBricks = new List<Brick>();
        for (int i = 0; i < bricksParent.transform.childCount; i++)
        {
            Brick brick = bricksParent.transform.GetChild(i).GetComponent<Brick>();
            if (brick != null)
            {
                tmpBricks.Add(brick);
            }
        }

        tmpBricks.Sort(delegate (Brick a, Brick b)
        {
            return a.arrayDepth.CompareTo(b.arrayDepth);
        });

        bricks = new Dictionary<int, Brick>();
        duplicateBricks = new Dictionary<int, Brick>();
        for (int i = 0; i < tmpBricks.Count; i++)
        {
            if (!bricks.ContainsKey(tmpBricks[i].arrayDepth))
                bricks.Add(tmpBricks[i].arrayDepth, tmpBricks[i]);
            else
            {
                if (!duplicateBricks.ContainsKey(tmpBricks[i].arrayDepth))
                    duplicateBricks.Add(tmpBricks[i].arrayDepth, tmpBricks[i]);
            }
        }

        // Looks up keys 0, 1, 2 and so on in turn. For example, if depths 0 to 4 have no turnBrick
        // and depth 5 has one, firstTurnBrickId becomes 5.
        for (int i = 0; i < bricks.Count; i++)
        {
            if (bricks[i].turnBrick == null)
                continue;

            firstTurnBrickId = i;
            break;
        }

        MeshRenderer[] mrs = sceneryParent.GetComponentsInChildren<MeshRenderer>();
        originalLevelMaterials = new List<Material>();
        changedLevelMaterials = new List<Material>();
        for (int i = 0; i < mrs.Length; i++)
        {
            // A material not yet listed gets one copy. Any later renderer whose material is
            // already listed is pointed at that same copy through sharedMaterial, so the shader
            // setup below reaches all of them together.
            int index = originalLevelMaterials.IndexOf(mrs[i].material);
            if (index == -1)
            {
                // This material not encountered yet
                originalLevelMaterials.Add(mrs[i].material);
                changedLevelMaterials.Add(new Material(mrs[i].material));
                mrs[i].sharedMaterial = changedLevelMaterials[changedLevelMaterials.Count - 1];
            }
            else
            {
                mrs[i].sharedMaterial = changedLevelMaterials[index];
            }
        }

        RenderSettings.fogColor = Color.white;

        // Shaders are set before SetHardMode hides objects. OnStep is subscribed last, so
        // HandleOnStep only ever runs after firstTurnBrickId is known.
        SetupMaterialShaders();
        SetHardMode();

        GameTimer.Instance.OnStep += HandleOnStep;
    }

    /// <summary>
    /// Hides every brick, duplicates included, deeper than firstTurnBrickId and whitens the camera
    /// background. Without a transition sceneryParent is switched off at once; with one,
    /// PaintItBlack does it later.
    /// </summary>
    void SetHardMode()
    {
        foreach (Brick brick in bricks.Values)
        {
            MeshRenderer mr = brick.GetComponentInChildren<MeshRenderer>(true);
            mr.enabled = brick.arrayDepth <= firstTurnBrickId;
        }

        foreach (Brick brick in duplicateBricks.Values)
        {
            MeshRenderer mr = brick.GetComponentInChildren<MeshRenderer>(true);
            mr.enabled = brick.arrayDepth <= firstTurnBrickId;
        }

        mainCamera.backgroundColor = Color.white;

        if ((useTransition == false) && (sceneryParent != null))
        {
            sceneryParent.SetActive(false);
        }

        if (sceneElementsParent != null)
        {
            sceneElementsParent.SetActive(false);
        }
    }

    void HandleOnStep(int step)
    {
        if (useTransition == false)
            return;

        // Starts the fade 6 steps before the first turn brick. With firstTurnBrickId 10, step 4
        // starts it; if firstTurnBrickId is below 6, step 0 already qualifies.
        if (step >= firstTurnBrickId - 6 && !transitionStarted)
        {
            transitionStarted = true;
            StartCoroutine(PaintItBlack());
        }
    }

    void SetupMaterialShaders()
    {
        // The first matching test wins. An Underwater shader name beats every keyword, and USE_VC
        // beats the lighting and texture keywords. A material that matches nothing logs an error
        // and falls back to the unlit color shader.
        for (int i = 0; i < changedLevelMaterials.Count; i++)
        {
            if (changedLevelMaterials[i].shader.name.Contains("Underwater"))
            {
                changedLevelMaterials[i].shader = darkShaderCaustic;
            }
            else if (changedLevelMaterials[i].IsKeywordEnabled("USE_VC"))
            {
                changedLevelMaterials[i].shader = darkShaderVertexColor;
            }
            else if (changedLevelMaterials[i].IsKeywordEnabled("LIGHTING_BLINNPHONG"))
            {
                changedLevelMaterials[i].shader = darkShaderSpecular;
            }
            else if (changedLevelMaterials[i].IsKeywordEnabled("LIGHTING_VERTEXLIT") ||
                changedLevelMaterials[i].IsKeywordEnabled("LIGHTING_LAMBERT"))
            {
                changedLevelMaterials[i].shader = darkShaderDiffuse;
            }
            else if (changedLevelMaterials[i].IsKeywordEnabled("USE_TEXTURE"))
            {
                changedLevelMaterials[i].shader = darkShaderTexture;
            }
            else if (changedLevelMaterials[i].IsKeywordEnabled("USE_COLOR"))
            {
                changedLevelMaterials[i].shader = darkShaderColor;
            }
            else
            {
                Debug.LogError("Invalid shader used on map elements!");
                changedLevelMaterials[i].shader = darkShaderColor;
            }

            // single color only.
            changedLevelMaterials[i].SetColor("_FadeCol", Color.white);            
            // Distances are passed squared, the same form PaintItBlack writes each frame.
            changedLevelMaterials[i].SetVector("_Center", ballParent.position);
            changedLevelMaterials[i].SetFloat("_DistNear", FadeDistanceNear * FadeDistanceNear);
            changedLevelMaterials[i].SetFloat("_DistFar", FadeDistanceFar * FadeDistanceFar);
        }
    }

    void Update()
    {
        if (!initialized)
            return;

        // Keeps the fade centered on the moving ball.
        for (int i = 0; i < changedLevelMaterials.Count; i++)
        {
            changedLevelMaterials[i].SetVector("_Center", ballParent.position);
        }
    }

    /// <summary>
    /// Over 2 seconds the near radius shrinks linearly from 80 to 0. The far radius moves from 200
    /// toward 80 at four times that rate and is also scaled toward 0. At p = 0.125: p2 = 0.5, so
    /// the inner far value is 140, far is 122.5 and near is 70. At p = 0.25 both radii are 60.
    /// </summary>
    IEnumerator PaintItBlack()
    {        
        float collectedTime = 0f;
        float paintCoroutineDuration = 2f;

        while (collectedTime < paintCoroutineDuration)
        {
            collectedTime += Time.deltaTime;
            float p = Mathf.Clamp01(collectedTime / paintCoroutineDuration);
            float p2 = Mathf.Clamp01(4f * p);

            float squaredNear = Mathf.Lerp(FadeDistanceNear, 0f, p);
            squaredNear *= squaredNear;
            float squaredFar = Mathf.Lerp(Mathf.Lerp(FadeDistanceFar, FadeDistanceNear, p2), 0f, p);
            squaredFar *= squaredFar;

            for (int i = 0; i < changedLevelMaterials.Count; i++)
            {
                changedLevelMaterials[i].SetFloat("_DistNear", squaredNear);
                changedLevelMaterials[i].SetFloat("_DistFar", squaredFar);                
            }

            yield return null;
        }

        // On the last pass p is 1, so both radii are 0 before the scenery is turned off.
        sceneryParent.SetActive(false);
    }
}
