// Stand-in for Unity's events, UI and event system (UnityEngine.Events, UnityEngine.UI,
// UnityEngine.EventSystems). Nothing is drawn: Host's `show` prints each component's state.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);

        /// <summary>
        /// Only listeners added with AddListener are called here, unlike Unity, which also calls
        /// persistent listeners set in the inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (Action listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg)
        {
            foreach (Action<T0> listener in listeners.ToArray())
            {
                listener(arg);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public InputButton button;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Button also ignores clicks while it is not interactable; this stub has no
    /// interactable state.
    /// </summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                onClick.Invoke();
            }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";

        internal override string Describe() => $"\"{text}\"";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";

        internal override string Describe() => $"[{text}]";
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);

        internal override string Describe() => color.ToString();
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;

        internal override string Describe() => texture ? $"texture {texture.data.Length} bytes" : "no texture";
    }

    /// <summary>Keeps one of its toggles on.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        ToggleGroup m_Group;
        bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                m_Group?.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool notify)
        {
            // In a group a toggle goes off only when another one comes on.
            if (m_IsOn == value || (!value && m_Group))
            {
                return;
            }
            m_IsOn = value;
            foreach (Toggle other in m_Group ? m_Group.toggles.ToArray() : new Toggle[0])
            {
                if (other != this && other.m_IsOn)
                {
                    other.m_IsOn = false;
                    if (notify)
                    {
                        other.onValueChanged.Invoke(false);
                    }
                }
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                isOn = !isOn;
            }
        }

        internal override string Describe() => m_IsOn ? "on" : "off";
    }

    /// <summary>Keeps its settings; no layout is computed.</summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Only FixedRowCount is declared, with Unity's value 2. The field's default of 0, which
        /// Unity names Flexible, has no name here.
        /// </summary>
        public enum Constraint
        {
            FixedRowCount = 2,
        }

        public RectOffset padding = new RectOffset();
        public Vector2 spacing;
        public Vector2 cellSize;
        public Constraint constraint;
        public int constraintCount;
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal = true;
        public bool vertical = true;
    }
}
