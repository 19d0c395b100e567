// Stand-in for the Unity engine's UI controls: Text, Image, Button, Toggle, Slider, Dropdown and CanvasGroup hold their values; nothing is drawn.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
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
        public bool isOn { get; set; }
    }

    // The value stays between minValue and maxValue, as in the engine.
    public class Slider : Selectable
    {
        float min, max = 1, v;
        public float minValue { get { return min; } set { min = value; this.value = v; } }
        public float maxValue { get { return max; } set { max = value; this.value = v; } }
        public float value { get { return v; } set { v = value < min ? min : value > max ? max : value; } }
    }

    public class Dropdown : Selectable
    {
        int v;
        // A change of value raises onValueChanged (its listeners are wired in the scene, as in the inspector).
        public UnityEvent onValueChanged { get; set; } = new UnityEvent();
        public int value { get { return v; } set { if (v == value) return; v = value; onValueChanged.Invoke(); } }
        public void RefreshShownValue() { }
    }
}
