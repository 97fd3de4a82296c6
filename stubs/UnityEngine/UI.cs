// Stand-in for UnityEngine.UI: the widgets' values and events; nothing is drawn or laid out.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        // A new value is kept and raises the changed event.
        protected static void Change<T>(ref T field, T value, UnityEvent<T> changed)
        {
            if (!Equals(field, value))
            {
                field = value;
                changed.Invoke(value);
            }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float _value;

        /// <summary>
        /// Clamped to 0..1 and raises no event; Unity's Slider clamps to its minValue and maxValue,
        /// 0 and 1 by default, and invokes onValueChanged.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class Toggle : Selectable
    {
        bool _isOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
        public bool isOn { get => _isOn; set => Change(ref _isOn, value, onValueChanged); }
    }

    public class InputField : Selectable
    {
        string _text = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public string text { get => _text; set => Change(ref _text, value, onValueChanged); }
    }
}
