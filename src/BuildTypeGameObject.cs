/*
 * Destroys its own GameObject each time it is enabled on a build platform listed in
 * disableOnPlatforms, compared against BuildTypeManager's platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildTypeGameObject : MonoBehaviour
{
    public BuildTypeManager.BuildTypePlatform[] disableOnPlatforms;

    public void OnEnable()
    {
        for (int i = 0; i < disableOnPlatforms.Length; i++)
        {
            if (disableOnPlatforms[i] == BuildTypeManager.Instance.buildTypePlatform)
            {
                // Deactivating hides the object at once, because Destroy only takes effect later
                // in the frame.
                gameObject.SetActive(false);
                Destroy(gameObject);
            }

        }
    }
}
