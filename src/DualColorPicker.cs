/*
 * Edits two colors through one shared color picker. Two toggles choose which color the picker
 * changes, and a link mode makes both colors follow the picker together. The last unlinked mode is
 * remembered so that unlinking returns to it and linking copies that color onto the other. Every
 * change made through the picker or the link button raises OnColorChanged with the new color and
 * the editing mode in effect. SetValuesNoNotify loads colors from outside without raising it.
 */
using ColorPickerUtil;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.CharacterCreation
{
    public class DualColorPicker : MonoBehaviour
    {
        #region Fields & Properties

        [SerializeField] private ColorPicker m_colorPicker = null;

        [SerializeField] private Image m_imgColor1 = null, m_imgColor2 = null;

        [SerializeField] private Toggle m_color1Toggle = null, m_color2Toggle = null;
        [SerializeField] private Button m_unlinkButton = null, m_linkButton = null;

        /// <summary>
        /// Current values of both colors, mirrored in the two swatch images.
        /// </summary>
        private Color m_color1 = default, m_color2 = default;

        private EditingMode m_eEditingMode = EditingMode.Color1;
        /// <summary>
        /// Last mode that was not Linked; Unlink returns to it and Link uses its color as the
        /// source.
        /// </summary>
        private EditingMode m_eLastUnlinkedEditingMode = EditingMode.Color1;

        public event ColorChangedEvent OnColorChanged = null;

        #endregion Fields & Properties

        #region MonoBehaviour

        void Awake()
        {
            // The starting colors are read from the swatch images, so their colors in the scene
            // set the initial values.
            this.m_color1 = this.m_imgColor1.color;
            this.m_color2 = this.m_imgColor2.color;

            this.m_eEditingMode = EditingMode.Color1;
            this.m_eLastUnlinkedEditingMode = EditingMode.Color1;

            this.m_color1Toggle.SetIsOnWithoutNotify(true);
            this.m_color1Toggle.onValueChanged.AddListener(this.OnEditColor1Changed);

            this.m_color2Toggle.SetIsOnWithoutNotify(false);
            this.m_color2Toggle.onValueChanged.AddListener(this.OnEditColor2Changed);

            this.m_unlinkButton.onClick.AddListener(this.OnUnlinkButtonClicked);
            this.m_unlinkButton.gameObject.SetActive(false);

            this.m_linkButton.onClick.AddListener(this.OnLinkButtonClicked);
            this.m_linkButton.gameObject.SetActive(true);

            this.m_colorPicker.currentColor = this.m_color1;
            this.m_colorPicker.OnNewColorChanged.AddListener(this.OnColorPickerColorChanged);
        }

        #endregion MonoBehaviour

        #region Color Values

        /// <summary>
        /// Loads colors without raising OnColorChanged. Equal colors switch to Linked mode;
        /// otherwise the last unlinked mode is restored.
        /// </summary>
        internal void SetValuesNoNotify(Color _color1, Color _color2)
        {
            this.m_color1 = _color1;
            this.m_color2 = _color2;

            this.m_imgColor1.color = _color1;
            this.m_imgColor2.color = _color2;

            if (this.m_color1 == this.m_color2)
            {
                this.m_eEditingMode = EditingMode.Linked;
                this.OnEditingModeChanged();
            }
            else
            {
                // The mode is assigned directly rather than through SetEditingMode, so the
                // remembered unlinked mode stays unchanged.
                this.m_eEditingMode = this.m_eLastUnlinkedEditingMode;
                this.m_color1Toggle.SetIsOnWithoutNotify(this.m_eEditingMode == EditingMode.Color1);
                this.m_color2Toggle.SetIsOnWithoutNotify(this.m_eEditingMode == EditingMode.Color2);
                
                this.OnEditingModeChanged();
            }

            //set picker color without invoking the event
            this.m_colorPicker.SetColorNoNotify(this.m_color1Toggle.isOn ? this.m_color1 : this.m_color2);
        }

        #endregion Color Values

        #region Color-Picker Logic

        private void OnEditColor1Changed(bool _bEditColor1)
        {
            // Off events and changes made while linked are ignored; only switching this toggle on
            // selects its color.
            if (!_bEditColor1 || this.m_eEditingMode == EditingMode.Linked)
                return;

            this.SetEditingMode(EditingMode.Color1);

            // The picker is set without notifying, so switching colors does not overwrite the
            // newly selected color.
            this.m_colorPicker.SetColorNoNotify(this.m_color1);
        }

        private void OnEditColor2Changed(bool _bEditColor2)
        {
            if (!_bEditColor2 || this.m_eEditingMode == EditingMode.Linked)
                return;

            this.SetEditingMode(EditingMode.Color2);

            this.m_colorPicker.SetColorNoNotify(this.m_color2);
        }

        private void OnColorPickerColorChanged(Color _color)
        {
            switch (this.m_eEditingMode)
            {
                case EditingMode.Color1:
                    this.OnAnyColorChanged(_color, ref this.m_color1, this.m_imgColor1);
                    break;
                case EditingMode.Color2:
                    this.OnAnyColorChanged(_color, ref this.m_color2, this.m_imgColor2);
                    break;
                // Both colors take the picker value, but only the second update raises the event,
                // so a linked change raises one event.
                case EditingMode.Linked:
                    this.OnAnyColorChanged(_color, ref this.m_color1, this.m_imgColor1, false);
                    this.OnAnyColorChanged(_color, ref this.m_color2, this.m_imgColor2);
                    break;
            }
        }

        /// <summary>
        /// Writes the color through the ref field, updates the swatch and, by default, raises the
        /// event with the current editing mode.
        /// </summary>
        private void OnAnyColorChanged(Color _newColor, ref Color r_colorField, Image _colorImage, bool _bInvokeChangedEvent = true)
        {
            r_colorField = _newColor;
            _colorImage.color = _newColor;

            if (_bInvokeChangedEvent)
                this.OnColorChanged?.Invoke(_newColor, this.m_eEditingMode);
        }
        #endregion Color-Picker Logic

        #region Link-Logic

        /// <summary>
        /// The mode is set to Linked first, so the event raised here reports Linked. The color last
        /// edited overwrites the other one; e.g. after editing color 2, color 1 takes color 2's
        /// value.
        /// </summary>
        private void OnLinkButtonClicked()
        {
            this.SetEditingMode(EditingMode.Linked);

            switch (this.m_eLastUnlinkedEditingMode)
            {
                case EditingMode.Color1:
                    this.OnAnyColorChanged(this.m_color1, ref this.m_color2, this.m_imgColor2);
                    break;
                case EditingMode.Color2:
                    this.OnAnyColorChanged(this.m_color2, ref this.m_color1, this.m_imgColor1);
                    break;
            }
        }

        private void OnUnlinkButtonClicked()
        {
            this.SetEditingMode(this.m_eLastUnlinkedEditingMode);
        }

        /// <summary>
        /// Only unlinked modes are remembered, so Unlink always returns to a single color.
        /// </summary>
        private void SetEditingMode(EditingMode _eEditingMode, bool _bForceUpdate = false)
        {
            if (_eEditingMode == this.m_eEditingMode && !_bForceUpdate)
                return;

            this.m_eEditingMode = _eEditingMode;

            if (this.m_eEditingMode != EditingMode.Linked)
                this.m_eLastUnlinkedEditingMode = this.m_eEditingMode;

            this.OnEditingModeChanged();
        }

        /// <summary>
        /// The selected toggle is made non-interactable so it cannot be switched off by a click. In
        /// Linked mode both toggles are off and locked, and only the Unlink button is shown.
        /// </summary>
        private void OnEditingModeChanged()
        {
            switch (this.m_eEditingMode)
            {
                case EditingMode.Color1:
                    this.m_color1Toggle.interactable = false;
                    this.m_color2Toggle.interactable = true;
                    this.m_color1Toggle.SetIsOnWithoutNotify(true);
                    this.m_color2Toggle.SetIsOnWithoutNotify(false);

                    this.m_unlinkButton.gameObject.SetActive(false);
                    this.m_linkButton.gameObject.SetActive(true);
                    break;
                case EditingMode.Color2:
                    this.m_color1Toggle.interactable = true;
                    this.m_color2Toggle.interactable = false;
                    this.m_color1Toggle.SetIsOnWithoutNotify(false);
                    this.m_color2Toggle.SetIsOnWithoutNotify(true);

                    this.m_unlinkButton.gameObject.SetActive(false);
                    this.m_linkButton.gameObject.SetActive(true);
                    break;
                case EditingMode.Linked:
                    this.m_color1Toggle.interactable = false;
                    this.m_color2Toggle.interactable = false;
                    this.m_color1Toggle.SetIsOnWithoutNotify(false);
                    this.m_color2Toggle.SetIsOnWithoutNotify(false);

                    this.m_unlinkButton.gameObject.SetActive(true);
                    this.m_linkButton.gameObject.SetActive(false);
                    break;
            }
        }
        #endregion Link-Logic

        #region Delegates & Events

        public delegate void ColorChangedEvent(Color _color, EditingMode _eEditingMode);

        #endregion Delegates & Events

        #region Enums

        public enum EditingMode
        {
            Color1 = 0,
            Color2 = 1,
            Linked = 2,
        }

        #endregion Enums
    }
}
