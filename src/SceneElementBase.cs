/*
 * Holds two helper components and an abstract base for scene elements. One helper deactivates its
 * GameObject in Start. The other finds the nearest SceneElementBase on itself or a parent, and
 * when its renderer becomes invisible to all cameras, calls that element's DisableOnInvisible if
 * disableAfterBecameInvisible is set.
 */
using UnityEngine;


public class DisableGameObjectAtStart : MonoBehaviour {
    void Start() {
        gameObject.SetActive(false);
    }
}
public class DisableOnInvivibleHelper : MonoBehaviour {
    private SceneElementBase seb;

    void Awake() {
        seb = GetComponentInParent<SceneElementBase>();
    }

    void OnBecameInvisible() {
        if(seb==null) {
            Debug.LogError("name = " + this.name + ", (seb==null) = ");
        }
        else {
            if(seb.disableAfterBecameInvisible) {
                seb.DisableOnInvisible();
            }
        }
    }
}


public abstract class SceneElementBase : MonoBehaviour {
    public bool disableAfterBecameInvisible = false;

    protected bool unhandled = false;

    public abstract void Handle();
    public abstract void Unhandle();

    public abstract void HandleOnStep(int stepNo);

    public abstract void DisableOnInvisible();
}
