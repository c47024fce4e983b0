// Stand-in for the Unity engine's UI package: no engine here. There is no rendering: the controls
// hold their state and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public Color color { get => this.m_Color; set => this.m_Color = value; }
        public bool raycastTarget { get => this.m_RaycastTarget; set => this.m_RaycastTarget = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => this.m_Sprite; set => this.m_Sprite = value; }
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get => this.m_Texture; set => this.m_Texture = value; }
    }

    public class Selectable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => this.m_Interactable; set => this.m_Interactable = value; }

        public event Action OnPointerEntered;
        public event Action OnPointerExited;

        public void OnPointerEnter(PointerEventData _eventData) => this.OnPointerEntered?.Invoke();
        public void OnPointerExit(PointerEventData _eventData) => this.OnPointerExited?.Invoke();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData _eventData)
        {
            if (this.interactable)
                this.onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] private bool m_IsOn;

        /// <summary>
        /// This is a plain field. Unlike Unity's group property, setting it does not register the
        /// toggle, so Set reaches only toggles added by RegisterToggle.
        /// </summary>
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn { get => this.m_IsOn; set => this.Set(value, true); }

        public void SetIsOnWithoutNotify(bool _bValue) => this.Set(_bValue, false);

        /// <summary>A click turns the toggle on.</summary>
        public void OnPointerClick(PointerEventData _eventData)
        {
            // Unity's click sets isOn to its opposite instead, which turns an on toggle off unless
            // its group keeps one on.
            if (this.interactable)
                this.isOn = true;
        }

        private void Set(bool _bValue, bool _bNotify)
        {
            if (this.m_IsOn == _bValue)
                return;

            // Turning a toggle off is never refused here, whereas a Unity group that disallows
            // switching off keeps its last on toggle on.
            this.m_IsOn = _bValue;
            // One toggle on turns the others of its group off.
            if (_bValue && this.group != null)
                foreach (Toggle other in this.group.m_liToggles)
                    if (other != this)
                        other.Set(false, _bNotify);

            if (_bNotify)
                this.onValueChanged.Invoke(_bValue);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> m_liToggles = new List<Toggle>();

        public void RegisterToggle(Toggle _toggle)
        {
            if (!this.m_liToggles.Contains(_toggle))
                this.m_liToggles.Add(_toggle);
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField] private int m_ConstraintCount;
        [SerializeField] private Vector2 m_CellSize;

        public int constraintCount { get => this.m_ConstraintCount; set => this.m_ConstraintCount = value; }
        public Vector2 cellSize { get => this.m_CellSize; set => this.m_CellSize = value; }
    }
}

namespace UnityEngine.UI.Extensions
{
    public class BoxSlider : MonoBehaviour
    {
        [SerializeField] private float m_MinValue = 0f, m_MaxValue = 1f, m_Value, m_ValueY;

        public float MinValue { get => this.m_MinValue; set => this.m_MinValue = value; }
        public float MaxValue { get => this.m_MaxValue; set => this.m_MaxValue = value; }

        public UnityEvent<float, float> OnValueChanged { get; } = new UnityEvent<float, float>();

        public void SetValuesNoNotify(Vector2 _v2Values)
        {
            this.m_Value = Math.Clamp(_v2Values.x, this.m_MinValue, this.m_MaxValue);
            this.m_ValueY = Math.Clamp(_v2Values.y, this.m_MinValue, this.m_MaxValue);
        }

        /// <summary>The host's drag over the slider: both values are set, clamped, and announced.</summary>
        public void Drag(Vector2 _v2Values)
        {
            this.SetValuesNoNotify(_v2Values);
            this.OnValueChanged.Invoke(this.m_Value, this.m_ValueY);
        }
    }
}
