// Stand-in for the Unity engine's UI (UnityEngine.UI, Canvas): components that keep their values.
// The namespaces the game only names in a using (SceneManagement, EventSystems, Networking,
// SocialPlatforms) each hold one internal type, so that they exist for the compiler.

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

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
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

namespace UnityEngine.SceneManagement { static class Namespace { } }

namespace UnityEngine.EventSystems { static class Namespace { } }

namespace UnityEngine.Networking { static class Namespace { } }

namespace UnityEngine.SocialPlatforms { static class Namespace { } }
