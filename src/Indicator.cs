/*
 * Animates a busy indicator. Each transform spins by its paired rotateSpeed every frame. The Image
 * fill ping-pongs between 0 and 1 in steps of 0.033 per frame, using the image's fillClockwise
 * flag as the direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour 
{
    #region Members

    public Image fillImage;
    public Transform[] rotateTrans;
    public float[] rotateSpeed;
    private float currentFilling;
    private float speed = 0.033f;

    #endregion

    #region Methods

    void Update() 
    {
        // rotateSpeed needs at least as many entries as rotateTrans, because both arrays are read
        // with the same index.
        for (int i = 0; i < rotateTrans.Length; i++)
        {
            rotateTrans[i].Rotate(0, 0, rotateSpeed[i]);
        }
        if (fillImage.fillClockwise)
        {
            currentFilling -= speed;
            if (currentFilling <= 0f)
            {
                fillImage.fillClockwise = false;
            }
        } else
        {
            currentFilling += speed;
            if (currentFilling >= 1f)
            {
                fillImage.fillClockwise = true;
            }
        }
        fillImage.fillAmount = currentFilling;
    }

    #endregion
}
