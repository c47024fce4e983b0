using System;
using UnityEngine;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// An item that can be equipped as it is. The saved configuration refers to variants only.
    /// </summary>
    public class CharacterCustomizationItemVariant_SO : CharacterCustomizationItem_SO
    {
        #region Fields & Properties

        // Items can be limited to some contexts, e.g. offered to the player but not when editing
        // a locked character.
        [SerializeField] private CharacterCustomizationContext[] m_arAvailableContexts = new CharacterCustomizationContext[0];

        public override bool bIsVariant { get => true; }

        #endregion Fields & Properties

        #region Grid Item

        public override bool bIsAvailable(CharacterCustomizationContext _eContext) => Array.IndexOf(this.m_arAvailableContexts, _eContext) >= 0;

        #endregion Grid Item
    }
}
