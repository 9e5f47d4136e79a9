// Stand-in for the Unity engine's UI components (UnityEngine.UI) and events (UnityEngine.Events):
// they keep their values and call their listeners; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray()) call();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// A change of isOn raises onValueChanged with the new value.
    /// </summary>
    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_isOn = true;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// The value is kept between minValue and maxValue.
    /// </summary>
    public class Slider : Behaviour
    {
        float m_minValue;
        float m_maxValue = 1f;
        float m_value;

        public float minValue { get { return m_minValue; } set { m_minValue = value; this.value = m_value; } }
        public float maxValue { get { return m_maxValue; } set { m_maxValue = value; this.value = m_value; } }
        /// <summary>
        /// Unlike Unity's Slider, whose value setter also raises onValueChanged, this stub has no
        /// such event and only stores the clamped value.
        /// </summary>
        public float value { get { return m_value; } set { m_value = Mathf.Clamp(value, m_minValue, m_maxValue); } }
    }
}
