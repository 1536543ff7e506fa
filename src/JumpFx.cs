/*
 * Shared effect that appears at the player's position with a brick's rotation, replays its
 * animation from the start, and deactivates itself once the animation stops.
 */
using UnityEngine;

public class JumpFx : MonoBehaviour
{
    static JumpFx instance = null;
    public static JumpFx Instance
    {
        get { return instance; }
    }

    public Animation fbxAnim;
    Transform trans;

    void Start()
    {
        // Instance stays null until this Start has run.
        instance = this;
        trans = transform;
        gameObject.SetActive(false);
    }


    void Update()
    {
        if(fbxAnim.isPlaying == false)
        {
            gameObject.SetActive(false);
        }
    }

    public void Show(Transform playerTrans, Transform brickTrans)
    {
        gameObject.SetActive(true);

        trans.position = playerTrans.position;
        trans.rotation = brickTrans.rotation;

        fbxAnim.Rewind();
        fbxAnim.Play();
    }

}
