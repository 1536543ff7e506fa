/*
 * A single reusable coin-pickup effect. Show moves it to a coin, turns it toward lookAtTrans and
 * restarts its animation and glow. Update then fades and grows the glow, and deactivates the
 * object once both the glow and the animation have finished.
 */
using UnityEngine;

public class CoinPickUp : MonoBehaviour
{

  public Animation fbxAnim;
  public SpriteRenderer glowRend;
  public Transform lookAtTrans;

  Transform glowTrans;
  Transform trans;
  float factor;
  float speed = 2f;
  Color targetColor;
  Vector3 s0;
  Vector3 s1;

  static CoinPickUp instance = null;

  public static CoinPickUp Instance
  {
    get { return instance; }
  }

  void Start()
  {
    // Instance is set only here, so the object must be active when the scene starts; it then hides
    // itself until Show is called.
    instance = this;
    glowRend.enabled = false;
    targetColor = new Color(1, 1, 1, 1);
    trans = transform;
    glowRend.sortingOrder = 1;
    glowTrans = glowRend.transform;

    s0 = new Vector3(1, 1, 1);
    s1 = new Vector3(1.5f, 1.5f, 1.5f);

    gameObject.SetActive(false);
  }

  void Update()
  {
    targetColor.a = factor;
    glowRend.color = targetColor;
    glowTrans.localScale = Vector3.Lerp(s1, s0, factor);
    // At speed 2, the glow goes from alpha 1 at scale 1 to alpha 0 at scale 1.5 in half a second.
    factor -= Time.deltaTime * speed;
    if (factor <= 0 && !fbxAnim.isPlaying)
    {
      glowRend.enabled = false;
      gameObject.SetActive(false);
    }
  }

  public void Show(Transform coinTrans)
  {
    gameObject.SetActive(true);
    trans.position = coinTrans.position;
    trans.LookAt(lookAtTrans);
    fbxAnim.Rewind();
    fbxAnim.Play();
    glowTrans.localScale = s0;
    glowRend.enabled = true;
    factor = 1f;
    targetColor.a = factor;
  }
}
