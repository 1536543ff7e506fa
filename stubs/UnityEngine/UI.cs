// Stand-in for the Unity engine's UI (UnityEngine.UI, Canvas) and the small namespaces the game
// names (SceneManagement, EventSystems, Networking, SocialPlatforms): components that keep their
// values.
using System;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class Selectable : MonoBehaviour { public bool interactable = true; }

    public class Button : Selectable { }

    public class LayoutElement : MonoBehaviour { }

    public class CanvasScaler : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}
