// Stand-in for Unity (not Unity's code): the UI components the library touches, with no rendering or input.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
        public TextAnchor alignment;
        public int fontSize;
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        /// <summary>The host clicks the button with onClick.Invoke().</summary>
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform viewport;
        public RectTransform content;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only stores the object, unlike Unity, which also sends deselect and select events to
            // the old and new selection.
            currentSelectedGameObject = selected;
        }
    }
}
