using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ELLEDEX.UI.Core.Tooltips
{
    /// <summary>
    /// Shows the tooltip of the provider beside it while the pointer is over the button.
    /// </summary>
    public class ButtonTooltipDisplay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private TMP_Text m_tooltipLabel = null;

        private ITooltipProvider m_tooltipProvider = null;

        /// <summary>
        /// The provider under the pointer.
        /// </summary>
        public static ITooltipProvider ActiveTooltipProvider { get; private set; }

        /// <summary>
        /// Raised by a provider whose text changed while it is active, so its display shows the new text.
        /// </summary>
        public static Action<ITooltipProvider> OnTooltipChangedOnActiveTooltipProvider = null;

        private void Awake()
        {
            this.m_tooltipProvider = this.GetComponent<ITooltipProvider>();
            OnTooltipChangedOnActiveTooltipProvider += this.OnTooltipChanged;
            this.m_tooltipLabel.gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData _eventData)
        {
            ActiveTooltipProvider = this.m_tooltipProvider;
            this.m_tooltipLabel.text = this.m_tooltipProvider.strGetTooltip();
            this.m_tooltipLabel.gameObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData _eventData)
        {
            if (ActiveTooltipProvider == this.m_tooltipProvider)
                ActiveTooltipProvider = null;

            this.m_tooltipLabel.text = string.Empty;
            this.m_tooltipLabel.gameObject.SetActive(false);
        }

        private void OnTooltipChanged(ITooltipProvider _tooltipProvider)
        {
            if (_tooltipProvider == this.m_tooltipProvider)
                this.m_tooltipLabel.text = _tooltipProvider.strGetTooltip();
        }
    }
}
