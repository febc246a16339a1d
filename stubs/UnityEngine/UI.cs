// Stand-in for UnityEngine.UI (Unity engine, not rebuilt): the UI components keep their values; nothing is drawn.
// Button and Toggle answer a click (IPointerClickHandler) as Unity's do, while active, enabled and interactable;
// a change of a Toggle's isOn calls its onValueChanged.
using System;
using System.Collections.Generic;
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
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) isOn = !isOn;
        }
    }

    // A tap opens the list of options as child items named "Item N: text"; a tap on an item sets value and closes the
    // list. Setting value to another option shows its text in captionText and calls onValueChanged with it.
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData { public string text; }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;
        GameObject list;

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value) return;
                m_Value = value;
                if (captionText != null && value >= 0 && value < options.Count) captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (list != null) { Destroy(list); list = null; return; }
            if (!Clickable) return;
            list = new GameObject("Dropdown List");
            list.transform.SetParent(transform);
            for (int i = 0; i < options.Count; i++)
            {
                GameObject item = new GameObject("Item " + i + ": " + options[i].text);
                item.transform.SetParent(list.transform);
                item.AddComponent<Text>().text = options[i].text;
                DropdownItem di = item.AddComponent<DropdownItem>();
                di.dropdown = this;
                di.index = i;
            }
        }

        public class DropdownItem : MonoBehaviour, IPointerClickHandler
        {
            public Dropdown dropdown;
            public int index;

            public void OnPointerClick(PointerEventData eventData)
            {
                dropdown.value = index;
                dropdown.OnPointerClick(eventData);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 normalizedPosition;
    }
}
