// Stand-in for Unity's UI (UnityEngine.UI): the state of texts, images and sliders, nothing drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        // Never null: null is stored as "", as in Unity.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        // Nothing is laid out here, so the size has nothing to follow.
        public void SetNativeSize()
        {
        }
    }

    // Only read and passed around by the scripts.
    public struct ColorBlock
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue = 0;
        private float m_MaxValue = 1;
        private float m_Value = 0;
        private readonly SliderEvent m_OnValueChanged = new SliderEvent();

        // Changing a bound clamps the value again (and fires onValueChanged if it moves).
        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        // Clamped to minValue..maxValue; onValueChanged fires only when the value changes.
        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Button : Selectable
    {
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
