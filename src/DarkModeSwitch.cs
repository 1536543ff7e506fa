/*
 * Toggles an item between normal and dark states unless its lock image is showing. Initialize
 * stores an optional parent menu item. Each successful SwitchImmediately call flips the state and
 * swaps which image is active. It then fires OnSwitch with the new state, refreshes the parent and
 * finally the level-select board gradient. While locked, only OnSwitchWhenLocked fires and the
 * state is left as it was.
 */
using UnityEngine;

public class DarkModeSwitch : MonoBehaviour
{
    public enum State
    {
        normal,
        dark
    }

    [SerializeField] GameObject darkModeImage;
    [SerializeField] GameObject darkModeClosedImage;

    [SerializeField] GameObject normalModeImage;

    public System.Action<State> OnSwitch;
    public System.Action OnSwitchWhenLocked;

    public State state;

    private MenuLevelObject parentMenuLevelObject;

    public void Initialize(MenuLevelObject mlo)
    {
        parentMenuLevelObject = mlo;
    }

    public void SwitchImmediately()
    {       
        // The lock lives only in the closed image's active flag, so whatever deactivates that
        // image, such as Unlock, allows switching.
        if (darkModeClosedImage.activeSelf)
        {
            // locked

            if (OnSwitchWhenLocked != null)
                OnSwitchWhenLocked();

            return;
        }

        switch (state)
        {
            // Going to dark hides darkModeImage and shows normalModeImage; going to normal does
            // the reverse.
            case State.normal:
                this.state = State.dark;
                darkModeImage.SetActive(false);
                normalModeImage.SetActive(true);
                break;
            case State.dark:
                this.state = State.normal;
                darkModeImage.SetActive(true);
                normalModeImage.SetActive(false);
                break;
        }

        if (OnSwitch != null)
            OnSwitch(state);

        if (parentMenuLevelObject)
            parentMenuLevelObject.UpdateLevelObject();

        LevelSelectBoardController.Instance.UpdateCurrentBgGradient();
    }

    public void Unlock()
    {
        darkModeClosedImage.SetActive(false);
    }
}
