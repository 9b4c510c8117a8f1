// Stand-in for UnityEngine.UI, UnityEngine.Events and the pointer-click part of
// UnityEngine.EventSystems; UnityEngine.SceneManagement is an empty namespace. Nothing is drawn
// and there is no layout engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.SceneManagement { }

namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity, this stub's SetNativeSize has an empty body. In Unity it resizes the image's
    /// RectTransform to the sprite's pixel size, so here no size ever changes.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Listeners.Add(call);

        public void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke()
        {
            foreach (var call in m_Listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public bool isPressable => isActiveAndEnabled && interactable;

        /// <summary>A click on an active, enabled, interactable button, sent to every click handler on its object.</summary>
        public void Press()
        {
            if (!isPressable) return;
            var data = new PointerEventData();
            foreach (var handler in gameObject.m_Components.OfType<IPointerClickHandler>().ToList()) handler.OnPointerClick(data);
        }

        /// <summary>
        /// Unlike Unity, this stub's OnPointerClick invokes onClick with no checks. Unity's Button
        /// ignores a click that is not the left button, and a click while it is inactive or not
        /// interactable. In this stub only Press makes those checks.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition { get; set; }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public float spacing { get; set; }
    }

    public class Canvas : Behaviour { }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    /// <summary>No layout engine: nothing is rebuilt.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
