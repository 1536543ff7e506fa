/*
 * Flashes indicatorObj for 0.1 seconds each time GameTimer raises OnExpectInput.
 */
using System.Collections;
using UnityEngine;

public class DebugExpectInput : MonoBehaviour
{
    public GameObject indicatorObj;

    void Start()
    {
        indicatorObj.SetActive(false);
        GameTimer.Instance.OnExpectInput += HandleInput;
    }

    void HandleInput()
    {
        // Each event starts its own coroutine, so events that come close together overlap, and the
        // earlier flash can hide the indicator early.
        StartCoroutine(InputCor());
    }

    IEnumerator InputCor()
    {
        indicatorObj.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        indicatorObj.SetActive(false);
    }
}
