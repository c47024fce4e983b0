// Stand-in for the colour picker package: no engine here. The host picks a colour by setting
// currentColor.
using UnityEngine;
using UnityEngine.Events;

namespace ColorPickerUtil
{
    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] private Color m_currentColor = Color.white;

        public UnityEvent<Color> OnNewColorChanged { get; } = new UnityEvent<Color>();

        public Color currentColor
        {
            get => this.m_currentColor;
            set
            {
                this.m_currentColor = value;
                this.OnNewColorChanged.Invoke(value);
            }
        }

        public void SetColorNoNotify(Color _color) => this.m_currentColor = _color;
    }
}
