/*
 * A marker placed above a brick that shows a message with one of four animated variants, chosen by
 * the screen quadrant the marker lands in. It turns toward the camera each frame and fades its
 * text in and out with coroutines. Start shares one material across rends and one across
 * hiscoreRends, so a single assignment in ChangeColor recolors every part. Show and HideWithAnim
 * stop both coroutines by name before starting their own, so only one runs at a time.
 */
using UnityEngine;
using System.Collections;

public class PathMarker : MonoBehaviour
{
    public Transform trans;
    TextMesh currentTextMesh;
    Animation currentAnim;
    public float rotateLerpSpeed = 6f;
    public float offsetY;
    Material myMaterial;
    Material myHiscoreMaterial;
    private enum MyPos
    {
        /// <summary>
        /// Enum values index texts and anims, so each array needs at least four entries in this
        /// order.
        /// </summary>
        LU = 0,
        LD = 1,
        RD = 2,
        RU = 3
    }
    Vector3 scale0;
    Vector3 scale1;
    Vector3 scale2;
    public Camera mainCamera;
    public Animation[] anims;
    public TextMesh[] texts;
    public MeshRenderer[] rends;
    public MeshRenderer[] hiscoreRends;

    MyPos myCurrentPos = MyPos.LU;
    Vector3 vector3Zero;
    Color c0;
    Color c1;
    /// <summary>
    /// Remembers whether the marker was active when HideRenderers ran, so ShowRenderers re-enables
    /// only what was turned off; call HideRenderers first.
    /// </summary>
    bool needToEnableRenderers;
    string myMsg;

    /// <summary>
    /// Screen y grows upward. The right upper quarter gives LD, right lower gives LU, left upper
    /// gives RD and left lower gives RU.
    /// </summary>
    void DetermineCurrentPos()
    {
        Vector3 screenPos = mainCamera.WorldToScreenPoint(trans.position);
        if (screenPos.x > Screen.width * 0.5f)
        {
            if (screenPos.y > Screen.height * 0.5f)
            {
                myCurrentPos = MyPos.LD;                
            }
            else
            {
                myCurrentPos = MyPos.LU;
            }
        }
        else
        {
            if (screenPos.y > Screen.height * 0.5f)
            {
                myCurrentPos = MyPos.RD;
            }
            else
            {
                myCurrentPos = MyPos.RU;
            }
        }
    }

    void Start()
    {
        for(int i=0;i<anims.Length;i++)
        {
            anims[i]["Show"].speed = 1.5f; 
        }

        // The first renderer's material instance is assigned to the rest, so all of them share it.
        for(int i=0;i<rends.Length;i++)
        {
            if(i == 0)
            {
                myMaterial = rends[i].material;
            }
            else
            {
                rends[i].material = myMaterial;
            }
        }

        for (int i = 0; i < hiscoreRends.Length; i++)
        {
            if (i == 0)
            {
                myHiscoreMaterial = hiscoreRends[i].material;
            }
            else
            {
                hiscoreRends[i].material = myHiscoreMaterial;
            }
        }

        currentTextMesh = texts[0];
        // c0 and c1 are the transparent and opaque forms of the text color, used as the fade ends.
        c0 = c1 = currentTextMesh.color;
        c0.a = 0f;
        c1.a = 1f;

        Hide();
        this.enabled = false;
    }

    public void HideRenderers()
    {
        needToEnableRenderers = gameObject.activeSelf;

        if (needToEnableRenderers)
        {
            currentTextMesh.GetComponent<MeshRenderer>().enabled = false;
            var tmesh = currentAnim.GetComponentsInChildren<MeshRenderer>();
            for(int i=0;i<tmesh.Length;i++)
            {
                tmesh[i].enabled = false;
            }
        }
    }

    public void ShowRenderers()
    {
        if (needToEnableRenderers)
        {
            currentTextMesh.GetComponent<MeshRenderer>().enabled = true;
            var tmesh = currentAnim.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < tmesh.Length; i++)
            {
                tmesh[i].enabled = true;
            }
        }
    }

    void Update()
    {
        // Eases toward facing the camera and uses the camera's up vector to keep the text upright
        // relative to the view.
        trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.LookRotation(CameraMove.Instance.cameraTrans.position - trans.position, CameraMove.Instance.cameraTrans.up), Time.deltaTime * rotateLerpSpeed);
    }

    public void ChangeColor(Color textColor, Color bgColor, Color hiscoreBgColor)
    {
        c0 = c1 = textColor;
        c0.a = 0f;
        c1.a = 1f;

        for(int i=0;i<texts.Length;i++)
        {
            texts[i].color = textColor;
        }

        myMaterial.color = bgColor;

        if (myHiscoreMaterial)
        {
            myHiscoreMaterial.color = hiscoreBgColor;
        }
    }

    /// <summary>
    /// Does nothing when debug effects are off or dark mode is on.
    /// </summary>
    public void Show(Brick targetBrick, string msg)
    {
        if (Settings.Instance.debugEnabledEffects == false)
            return;

        if (GameManager.Instance.darkModeEnabled)
            return;

        trans.LookAt(CameraMove.Instance.cameraTrans);
        gameObject.SetActive(true);

        enabled = true;
        trans.position = targetBrick.trans.position + new Vector3(0f, offsetY, 0f);
        DetermineCurrentPos();

        // Only the text and animation for the chosen quadrant stay active.
        currentTextMesh = texts[(int)myCurrentPos];

        for(int i=0;i<texts.Length;i++)
        {
            texts[i].gameObject.SetActive(i == (int)myCurrentPos);
        }

        currentAnim = anims[(int)myCurrentPos];

        for(int i=0;i<anims.Length;i++)
        {
            anims[i].gameObject.SetActive(i == (int)myCurrentPos);
        }

        currentAnim.Play("Show");

        // Kept empty until ShowCor has waited, so the old message never flashes.
        currentTextMesh.text = string.Empty;

        myMsg = msg;

        StopCoroutine("ShowCor");
        StopCoroutine("HideCor");
        StartCoroutine("ShowCor");
    }

    IEnumerator ShowCor()
    {

        yield return 0.5f;

        float factor = 0f;
        float speed = 3f;

        // At speed 3 this first loop is a delay of about a third of a second before the text
        // appears.
        do
        {
            factor += Time.deltaTime * speed;

            yield return 0;
        }
        while (factor < 1f);

        currentTextMesh.color = c0;
        currentTextMesh.text = myMsg;

        factor = 0f;

        // Fades the text in over about a third of a second; Color.Lerp clamps a factor above 1.
        do
        {
            factor += Time.deltaTime * speed;

            currentTextMesh.color = Color.Lerp(c0, c1, factor);

            yield return 0;
        }
        while (factor < 1f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        enabled = false;
    }

    public void HideWithAnim()
    {
        if(gameObject.activeSelf)
        {
            StopCoroutine("ShowCor");
            StopCoroutine("HideCor");
            StartCoroutine("HideCor");
        }
    }

    IEnumerator HideCor()
    {
        yield return new WaitForSeconds(0.5f);

        currentAnim.Play("Hide");

        float speed = 5f;
        float factor = 0f;

        // The text fades out in about 0.2 s at speed 5. The loop keeps going until the Hide
        // animation has also finished, and only then deactivates the marker.
        do
        {
            factor += Time.deltaTime * speed;

            currentTextMesh.color = Color.Lerp(c1, c0, factor);

            yield return 0;
        }
        while (factor < 1f || currentAnim.isPlaying);

        Hide();
    }
}
