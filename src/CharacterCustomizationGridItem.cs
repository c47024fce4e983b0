/*
 * Shows one selectable cell of the customization grid: it displays an item's icon sprite, or its
 * display name when there is no icon, and drives the hover and equipped markers. SetData releases
 * any previously loaded sprite, stores the new item data and loads that item's icon for the given
 * body type. If this cell is the tooltip provider currently shown, it refreshes the tooltip and
 * restores the hover state. ReleaseHandle is also called from outside when the owning grid is
 * destroyed, so Addressables memory is freed.
 */
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.Tooltips;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.CharacterCreation
{
    public class CharacterCustomizationGridItem : MonoBehaviour, ITooltipProvider
    {
        #region Fields & Properties

        [SerializeField] private TextMeshProUGUI m_text = null;
        [SerializeField] private Image m_imgIcon = null;

        [Space]
        [SerializeField] private GameObject m_goHighlight = null;
        [SerializeField] private GameObject m_goSelected = null;

        [Space]
        [SerializeField] private Button m_button = null;

        /// <summary>
        /// Addressables handle of the currently loaded icon; it stays held until the next SetData
        /// or an outside ReleaseHandle call.
        /// </summary>
        private AsyncOperationHandle<Sprite> m_handle;

        public Button Button { get => this.m_button; }
        public ICharacterCustomizationGridItem ItemData { get; private set; }

        #endregion Fields & Properties

        #region MonoBehaviour

        /// <summary>
        /// Register button OnHover events and deselect item.
        /// </summary>
        void Awake()
        {
            this.m_button.OnPointerEntered += this.OnPointerEntered;
            this.m_button.OnPointerExited += this.OnPointerExited;

            // Starts with the hover marker hidden so that a fresh cell never looks hovered.
            this.OnPointerExited();
        }

        #endregion MonoBehaviour

        #region Data

        /// <summary>
        /// Set new grid data which updates the grid item.
        /// </summary>
        internal void SetData(ICharacterCustomizationGridItem _IGridItem, BodyType _eBodyType)
        {
            // The old sprite is released before a new one is loaded, so each cell holds at most
            // one icon handle.
            this.ReleaseHandle();

            this.ItemData = _IGridItem;

            this.OnDataSet(_eBodyType);

            // OnDataSet hides the hover marker, so a cell still under the pointer has its tooltip
            // text and hover marker restored here.
            if (ButtonTooltipDisplay.ActiveTooltipProvider != null && ButtonTooltipDisplay.ActiveTooltipProvider.Equals(this))
            {
                ButtonTooltipDisplay.OnTooltipChangedOnActiveTooltipProvider?.Invoke(this);
                this.OnPointerEntered();
            }
        }

        /// <summary>
        /// Toggle text/icon depending on existance and load respective sprite.
        /// </summary>
        private void OnDataSet(BodyType _eBodyType)
        {
            // Local helper that applies a loaded sprite, or null, to the visuals and resets both
            // markers; the caller decides the equipped highlight afterwards.
            void SetData(Sprite icon)
            {
                bool bHasIcon = icon != null;

                if (bHasIcon)
                    this.m_imgIcon.sprite = icon;
                else
                    this.m_text.text = (this.ItemData != null) ? this.ItemData.strDisplayName : "None";

                this.m_imgIcon.gameObject.SetActive(bHasIcon);
                // Icon and text are exclusive: exactly one of them is visible.
                this.m_text.enabled = !bHasIcon;

                this.m_goHighlight.SetActive(false);
                this.m_goSelected.SetActive(false);
            }

            // Items whose icon reference has no valid runtime key fall back to showing their text
            // name.
            if (this.ItemData.GetIconRef(_eBodyType).RuntimeKeyIsValid())
            {
                this.m_handle = Addressables.LoadAssetAsync<Sprite>(this.ItemData.GetIconRef(_eBodyType));

                // WaitForCompletion blocks until the sprite has loaded, so the cell is fully drawn
                // before SetData returns.
                SetData(this.m_handle.WaitForCompletion());
            }
            else
            {
                SetData(null);
            }
        }

        internal void ReleaseHandle()
        {
            if (this.m_handle.IsValid())
                Addressables.Release(this.m_handle);
        }

        #endregion Data

        #region Eventhandling

        private void OnPointerEntered()
        {
            this.m_goSelected.SetActive(true);
        }

        private void OnPointerExited()
        {
            this.m_goSelected.SetActive(false);
        }

        #endregion Eventhandling

        #region Visuals

        internal void EnableHighlight(bool _bEnable)
        {
            this.m_goHighlight.SetActive(_bEnable);
        }

        #endregion Visuals

        #region Tooltip

        /// <summary>
        /// Tooltip text is the item's display name, or null when the cell has no data.
        /// </summary>
        public string strGetTooltip()
        {
            return this.ItemData?.strDisplayName;
        }

        #endregion Tooltip
    }
}
