using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// A button that asks ValidateAction first; a click it refuses raises nothing.
    /// </summary>
    public class UIButton : Button
    {
        public Func<bool> ValidateAction { get; set; }

        public override void OnPointerClick(PointerEventData _eventData)
        {
            if (this.ValidateAction == null || this.ValidateAction())
                base.OnPointerClick(_eventData);
        }
    }
}
