// Stand-in for Unity's UI components (UnityEngine.UI) and CanvasGroup: plain data holders (engine not rebuilt here)
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool m_isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        // Setting isOn to a new value tells the listeners, as in Unity.
        public bool isOn
        {
            get => m_isOn;
            set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Unity clamps a slider's value to its range and invokes onValueChanged on a change. Here
        /// the value is stored as given and no event fires.
        /// </summary>
        public float value { get; set; }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }
    }
}
