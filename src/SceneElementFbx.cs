using UnityEngine;

/// <summary>
/// A scene element made of imported meshes (its renderers are batched by MaterialManager): shown
/// while handled, hidden when unhandled or, if asked, once it leaves the camera's view.
/// </summary>
public class SceneElementFbx : SceneElementBase
{
    public override void Handle()
    {
        unhandled = false;
        gameObject.SetActive(true);
    }

    public override void Unhandle()
    {
        unhandled = true;
        gameObject.SetActive(false);
    }

    public override void HandleOnStep(int stepNo)
    {
    }

    public override void DisableOnInvisible()
    {
        gameObject.SetActive(false);
    }
}
