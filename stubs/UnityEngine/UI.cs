// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): the
// widgets the scripts use, and TouchScreen, the touch screen's stand-in that the start drives.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool value;

        /// <summary>Fires onValueChanged only on a change, also when set from inside a listener.</summary>
        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        public float value
        {
            get => current;
            set
            {
                // Clamps to a fixed 0 to 1, where Unity clamps to the slider's minValue and
                // maxValue, which this stub does not have.
                value = System.Math.Clamp(value, 0f, 1f);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position, delta;
    }

    /// <summary>
    /// The touch screen's stand-in. An event goes to the nearest active, enabled handler on the
    /// object or up its parents, and only where a player could touch the object.
    /// </summary>
    public static class TouchScreen
    {
        /// <summary>Why a player can't touch the object, or null where one can.</summary>
        public static string Blocker(GameObject target)
        {
            if (!target.activeInHierarchy) return target.name + " is not shown";
            for (var t = target.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) return t.name + " takes no input now";
                if (t.parent == null) break;
                foreach (var later in t.parent.children.Skip(t.GetSiblingIndex() + 1))
                    if (Overlays(later)) return later.name + " lies over " + target.name;
            }
            return null;
        }

        /// <summary>
        /// Stands in for Unity's raycasting by hierarchy alone. A later sibling blocks only when it
        /// stretches over its whole parent, carries a Graphic marked as a raycast target, and has
        /// no CanvasGroup on it or above it turning raycasts off. Unity's GraphicRaycaster instead
        /// tests the touch point against each graphic's rectangle.
        /// </summary>
        static bool Overlays(Transform t)
        {
            if (!(t is RectTransform r) || !t.gameObject.activeInHierarchy) return false;
            bool covers = r.anchorMin.x <= 0 && r.anchorMin.y <= 0 && r.anchorMax.x >= 1 && r.anchorMax.y >= 1 && r.sizeDelta.x >= 0 && r.sizeDelta.y >= 0;
            var graphic = t.GetComponent<UI.Graphic>();
            if (!covers || graphic == null || !graphic.raycastTarget) return false;
            for (var p = t; p != null; p = p.parent)
            {
                var group = p.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) return false;
            }
            return true;
        }

        static T Handler<T>(GameObject target) where T : class
        {
            for (var t = target.transform; t != null; t = t.parent)
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>())
                    if (b is T handler && b.enabled && b.gameObject.activeInHierarchy) return handler;
            return null;
        }

        /// <summary>Sends the event and tells what stopped it, or null where it was delivered.</summary>
        static string Send<T>(GameObject target, System.Action<T> send) where T : class
        {
            var blocker = Blocker(target);
            if (blocker != null) return blocker;
            var handler = Handler<T>(target);
            if (handler == null) return target.name + " takes no such input";
            send(handler);
            return null;
        }

        public static string Click(GameObject target) =>
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData()));

        public static string Press(GameObject target, Vector2 position) =>
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData { position = position }));

        public static string Drag(GameObject target, Vector2 delta) =>
            Send<IDragHandler>(target, h => h.OnDrag(new PointerEventData { delta = delta }));

        public static string Release(GameObject target) =>
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData()));
    }
}
