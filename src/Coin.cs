/*
 * A trigger pickup that plays the coin sound unless the level is already won, shows the shared
 * pickup effect at its position and disables itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{

  [HideInInspector]
  public Transform trans;

  void Start()
  {
    trans = transform;

  }

  void OnTriggerEnter(Collider c)
  {
    if (!GameManager.Instance.levelWin)
    {
      SoundManager.Instance.Play(SoundManager.Sound.coin);
    }
    CoinPickUp.Instance.Show(trans);
    gameObject.SetActive(false);
  }
}
