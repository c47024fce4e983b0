/*
 * Keeps at most one customization area active at a time through a shared static reference.
 * Hovering an area's category selectable makes that area active, which deactivates the previous
 * area and raises a static event with the new one. An active area shows its layout through the
 * layout canvas group's alpha, the layout object and a raycast blocker; the alpha of the whole
 * area is set separately through SetVisualState.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.CharacterCreation
{
    public class CharacterCustomizationUIArea : MonoBehaviour
    {
        #region Fields & Properties

        [SerializeField] private RectTransform m_rectTransform = null;

        [SerializeField] private CanvasGroup m_canvasGroupAll = null;
        [SerializeField] private CanvasGroup m_canvasGroupLayout = null;

        [SerializeField] private ELLEDEX.CharacterCreation.CharacterCustomizationMode m_eCustomizationMode = default;
        [SerializeField] private GameObject m_goRaycastBlocker = null;
        [SerializeField] private GameObject m_goLayout = null;

        [SerializeField] private Selectable m_categorySelectable = null;

        private bool m_bActive = false;

        /// <summary>
        /// The single active area, shared by all instances; null when none is active.
        /// </summary>
        private static CharacterCustomizationUIArea s_activeArea = null;

        internal static event ActiveCustomizationAreaChangedEvent OnActiveCustomizationAreaChanged = null;

        public ELLEDEX.CharacterCreation.CharacterCustomizationMode eCustomizationMode { get => this.m_eCustomizationMode; }

        public RectTransform RectTransform { get => this.m_rectTransform; }

        #endregion Fields & Properties

        #region MonoBehaviour

        void Start()
        {
            // Applies the initial inactive state at start, since SetActiveState would skip it as
            // unchanged.
            this.OnActiveStateChanged();

            this.m_categorySelectable.OnPointerEntered += this.CategoryButtonOnPointerEntered;
        }

        #endregion MonoBehaviour

        #region Selection

        private void CategoryButtonOnPointerEntered()
        {
            SetActiveCustomizationArea(this);
        }

        internal void SetActiveState(bool _bActive)
        {
            // Nothing happens when the state does not change, so repeated calls do not rewrite the
            // visuals.
            if (this.m_bActive == _bActive)
                return;

            this.m_bActive = _bActive;

            this.OnActiveStateChanged();
        }

        private void OnActiveStateChanged()
        {
            this.SetLayoutVisualState(this.m_bActive);

            this.m_goRaycastBlocker.SetActive(this.m_bActive);
            this.m_goLayout.SetActive(this.m_bActive);
        }

        /// <summary>
        /// Passing null deactivates the current area, and the event is then raised with null.
        /// Passing the area that is already active does nothing and raises no event.
        /// </summary>
        internal static void SetActiveCustomizationArea(CharacterCustomizationUIArea _activeArea)
        {
            if (s_activeArea == _activeArea)
                return;

            if (s_activeArea != null)
                s_activeArea.SetActiveState(false);

            s_activeArea = _activeArea;

            if (s_activeArea != null)
                s_activeArea.SetActiveState(true);

            OnActiveCustomizationAreaChanged?.Invoke(s_activeArea);
        }

        #endregion Selection

        /// <summary>
        /// Controls the alpha of the whole area and is independent of the active state.
        /// </summary>
        internal void SetVisualState(bool _bVisible)
        {
            this.m_canvasGroupAll.alpha = _bVisible ? 1 : 0;
        }

        private void SetLayoutVisualState(bool _bVisible)
        {
            this.m_canvasGroupLayout.alpha = _bVisible ? 1 : 0;
        }

        #region Delegates & Events

        internal delegate void ActiveCustomizationAreaChangedEvent(CharacterCustomizationUIArea _activeArea);

        #endregion Delegates & Events
    }
}
