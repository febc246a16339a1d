// Stand-in for UnityEngine.UI (Unity engine, not rebuilt): the UI components keep their values; nothing is drawn.
// Button and Toggle answer a click (IPointerClickHandler) as Unity's do, while active, enabled and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
        public virtual void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Mask : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        protected bool Clickable => interactable && enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public bool isOn;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) isOn = !isOn;
        }
    }

    public class Dropdown : Selectable
    {
        public int value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 normalizedPosition;
    }
}
