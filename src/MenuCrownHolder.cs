using UnityEngine;

/// <summary>
/// One crown slot on a level card: the earned crown shows over the empty slot.
/// </summary>
public class MenuCrownHolder : MonoBehaviour
{
    public GameObject crownEnabled;
    public GameObject crownDisabled;

    public void SetEnabled(bool enabled)
    {
        crownEnabled.SetActive(enabled);
        crownDisabled.SetActive(!enabled);
    }
}
