/*
 * Drives a kraken animation. When the cut scene is enabled, it also moves an extra ball that
 * follows an animated target and then hands over to the player's ball. With disableKrakenScene
 * set, only Play acts: it plays Anim and hides krakenObj 4 seconds later. Otherwise HidePlayerBall
 * turns on Update, which smooths the extra ball toward its target. The GameTimer step equal to
 * switchPlayerOnBrickID then starts ShowPlayerBallCor, which blends the target over to the player
 * and shows the player's renderer again.
 */
using UnityEngine;
using System.Collections;

public class KrakenCutScene : MonoBehaviour
{
    public Transform targetBallFromAnim;
    public Transform playerInterpolatedBall;

    public bool disableKrakenScene = true;
    public float targetInterpolationLerpSpeed = 12f;
    public float startInterpolationLerpSpeed = 4f;
    private float currentInterpolationLerpSpeed;
    private float interpolationLerpSpeedIncrementSpeedFactor = 0.5f;
    public float offsetPlayTime;
    public float offsetSwitchBallToPlayer;
    public float yTrigger = 42f;
    public float animSpeed = 1f;
    public float switchTargetFactorSpeed = 3f;
    public int switchPlayerOnBrickID = 120;

    Transform currentTargetTrans;
    Animation anim;
    public GameObject krakenObj;
    float startTime;
    Vector3 targetPos;
    float targetPosFactor;

    void Start()
    {
        anim = GetComponent<Animation>();
        anim["Anim"].speed = animSpeed;

        if (disableKrakenScene)
        {
            targetBallFromAnim.gameObject.SetActive(false);         
            playerInterpolatedBall.gameObject.SetActive(false);         
        }
        else
        {
            currentTargetTrans = targetBallFromAnim;

            targetBallFromAnim.gameObject.SetActive(false);   
            playerInterpolatedBall.gameObject.SetActive(false);

            // The step subscription exists only in the enabled-scene mode, so HandleOnStep never
            // fires otherwise.
            if (GameTimer.Instance)
            {
                GameTimer.Instance.OnStep += HandleOnStep;
            }
        }

        // Update stays off until HidePlayerBall turns it on.
        this.enabled = false;
    }

    void OnDestroy()
    {
        if (GameTimer.Instance)
        {
            GameTimer.Instance.OnStep -= HandleOnStep;
        }   
    }

    void HandleOnStep(int step)
    {
        if (step == switchPlayerOnBrickID)
        {
            SwitchPlayerNow();
        }
    }

    public void Play()
    {
        // Acts only in the disabled-scene mode and outside hard mode.
        if (disableKrakenScene == true && !GameManager.Instance.UseHardMode)
        {
            anim.Play("Anim");

            StartCoroutine(DisableKrakenObject(4f));        
        }        
    }

    private IEnumerator DisableKrakenObject(float afterSec)
    {
        yield return new WaitForSeconds(afterSec);

        krakenObj.SetActive(false);
    }

    public void PlayKrakenScene()
    {
        if (disableKrakenScene)
            return;

        currentInterpolationLerpSpeed = startInterpolationLerpSpeed;
        StartCoroutine("PlayCor");
    }

    public void SwitchPlayerNow()
    {
        if (disableKrakenScene == true || GameManager.Instance.UseHardMode)
            return;

        Debug.LogError("SwitchPlayerNow");
        StartCoroutine("ShowPlayerBallCor");
    }

    IEnumerator PlayCor()
    {
        yield return new WaitForSeconds(offsetPlayTime);
        this.gameObject.GetComponent<Animation>().Play();
        startTime = Time.time;
    }

    public void HidePlayerBall()
    {
        if (disableKrakenScene)
            return;

        // Hides the player's own renderer and starts the extra ball at the player's position, so
        // the swap is not visible.
        PlayerMovingTowards.Instance.SetRenderer(false);
        playerInterpolatedBall.position = PlayerMovingTowards.Instance.fixedObjectTrans.position;
        playerInterpolatedBall.gameObject.SetActive(true);
        this.enabled = true;
    }

    /// <summary>
    /// targetPosFactor rises at switchTargetFactorSpeed per second, about a third of a second at
    /// the default 3. It is then pinned to exactly 1 so that Update's equality test picks the
    /// player position.
    /// </summary>
    IEnumerator ShowPlayerBallCor()
    {
        do
        {
            targetPosFactor += Time.deltaTime * switchTargetFactorSpeed;

            yield return 0;
        }
        while (targetPosFactor < 1f);

        targetPosFactor = 1f;

        playerInterpolatedBall.gameObject.SetActive(false);

        PlayerMovingTowards.Instance.SetRenderer(true);

        enabled = false;

        krakenObj.SetActive(false);
    }

    void Update()
    {
        // 0 follows the animated target, 1 follows the player, and values in between blend the
        // two.
        if (targetPosFactor == 0f)
        {
            targetPos = currentTargetTrans.position;
        }
        else if (targetPosFactor == 1f)
        {
            targetPos = PlayerMovingTowards.Instance.fixedObjectTrans.position;
        }
        else
        {
            targetPos = Vector3.Lerp(currentTargetTrans.position, PlayerMovingTowards.Instance.fixedObjectTrans.position, targetPosFactor);
        }

        // Ramps the follow speed from 4 to 12 by 0.5 per second, which takes 16 seconds with the
        // defaults.
        if (currentInterpolationLerpSpeed < targetInterpolationLerpSpeed)
        {
            currentInterpolationLerpSpeed = Mathf.MoveTowards(currentInterpolationLerpSpeed, targetInterpolationLerpSpeed, Time.deltaTime * interpolationLerpSpeedIncrementSpeedFactor);
        }

        // Each frame closes a fraction of the remaining gap equal to speed times deltaTime; at
        // speed 12 and 60 fps that is 0.2 of the gap.
        playerInterpolatedBall.position = Vector3.Lerp(playerInterpolatedBall.position, targetPos, currentInterpolationLerpSpeed * Time.deltaTime);
    }

    public void PlayFinishAnim()
    {
        // Turns krakenObj back on, since the Play and ShowPlayerBallCor paths deactivate it.
        krakenObj.SetActive(true);

        anim.Play("Anim2");
    }
}
