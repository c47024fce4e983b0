/*
 * Lets the user pick colors by sampling a texture at the coordinates of a 2D box slider. Awake
 * sets the slider maximum to the texture width minus one, so slider values map to pixel
 * coordinates, and then hides the object. Each slider move reads the pixel under the slider and
 * raises OnValueChanged with its color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

namespace ELLEDEX.UI.Ingame.CharacterCreation
{
    public class TextureColorPicker : MonoBehaviour
    {
        #region Fields & Properties

        [SerializeField] private BoxSlider m_boxSlider = null;
        [SerializeField] private RawImage m_rawImage = null;

        private Texture2D m_imageTexture = null;

        private Color m_color = default;

        public event Action<Color> OnValueChanged = null;

        #endregion Fields & Properties

        #region MonoBehaviour

        private void Awake()
        {
            this.m_boxSlider.OnValueChanged.AddListener(this.OnSliderValueChanged);

            this.m_imageTexture = this.m_rawImage.texture as Texture2D;

            if (this.m_imageTexture != null)
                this.m_boxSlider.MaxValue = this.m_imageTexture.width - 1;

            this.gameObject.SetActive(false);
        }

        #endregion MonoBehaviour

        private void OnSliderValueChanged(float _fX, float _fY)
        {
            if (this.m_rawImage.texture == null)
                return;

            // The slider values are truncated to whole pixel coordinates.
            this.m_color = this.m_imageTexture.GetPixel((int)_fX, (int)_fY);

            this.OnValueChanged?.Invoke(this.m_color);
        }

        /// <summary>
        /// Picks a random pixel, using the slider maximum for both axes; Random.Range with int
        /// arguments excludes its upper bound, hence the plus one. Returns Color.clear when there
        /// is no texture.
        /// </summary>
        public Color GetRandomColor() => this.m_imageTexture == null ? Color.clear : this.m_imageTexture.GetPixel(Random.Range(0, (int)this.m_boxSlider.MaxValue + 1), Random.Range(0, (int)this.m_boxSlider.MaxValue + 1));
    }
}
