// Engine stand-in (see README): the engine's UI components and events. A Button's click reaches its
// listeners only while it can be clicked; a setter of a Slider or Toggle value sends onValueChanged
// when the value changes, as in the engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                PlayerLoop.Guard(() => call());
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                PlayerLoop.Guard(() => call(arg0));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        // A click, as the pointer gives it: refused unless the button, its object and every
        // CanvasGroup on it or above it let it through.
        internal bool Press()
        {
            bool open = gameObject.activeInHierarchy && interactable;
            for (Transform t = transform; open && t != null; t = t.parent)
            {
                open = t.gameObject.GetComponent<CanvasGroup>()?.interactable ?? true;
            }
            if (open)
            {
                onClick.Invoke();
            }
            return open;
        }
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : Behaviour
    {
        float fill = 1;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp(value, 0, 1);
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float current;
        internal float minValue = 0, maxValue = 1;
        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on;
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    // The layout group a scroll view's content carries: when its children change in number it
    // stacks them from the top down, spacing apart.
    public class VerticalLayoutGroup : Behaviour
    {
        internal float spacing = 40;
        int laidOut;

        internal override void Tick()
        {
            if (laidOut != transform.childCount)
            {
                laidOut = transform.childCount;
                foreach (var (child, i) in transform.children.Select((c, i) => (c, i)))
                {
                    child.localPosition = new Vector3(0, -i * spacing, 0);
                }
            }
        }
    }
}
