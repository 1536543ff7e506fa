/*
 * Turns this object every frame to face the camera transform that CameraMove exposes at Start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    Transform targetTrans;
    Transform trans;

	void Start ()
	{
        trans = transform;
        targetTrans = CameraMove.Instance.cameraTrans;
	}

	void Update ()
	{
        trans.LookAt(targetTrans);   
	}

}
