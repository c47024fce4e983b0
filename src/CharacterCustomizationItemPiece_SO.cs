using System;
using UnityEngine;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// Groups variants of one item (e.g. a shirt in several colours) into a single grid slot.
    /// </summary>
    public class CharacterCustomizationItemPiece_SO : CharacterCustomizationItem_SO
    {
        #region Fields & Properties

        [SerializeField] private CharacterCustomizationItemVariant_SO[] m_arItemVariants = new CharacterCustomizationItemVariant_SO[0];

        public override bool bIsVariant { get => false; }

        // Lets the grid load the variants as its item list when the piece is opened.
        public ICharacterCustomizationGridItem[] arICharacterCustomizationGridItems { get => this.m_arItemVariants; }

        #endregion Fields & Properties

        #region Variants

        // A piece is offered when at least one of its variants can be equipped.
        public override bool bIsAvailable(CharacterCustomizationContext _eContext) => this.GetFirstAvailableItemVariant(_eContext) != null;

        // With fewer than two there is nothing to choose from, so the grid equips directly.
        public bool bHasAtLeastTwoAvailableItemVariants(CharacterCustomizationContext _eContext)
        {
            int iAvailable = 0;

            foreach (CharacterCustomizationItemVariant_SO itemVariantSO in this.m_arItemVariants)
            {
                if (itemVariantSO.bIsAvailable(_eContext) && ++iAvailable >= 2)
                    return true;
            }

            return false;
        }

        public CharacterCustomizationItemVariant_SO GetFirstAvailableItemVariant(CharacterCustomizationContext _eContext) => Array.Find(this.m_arItemVariants, x => x.bIsAvailable(_eContext));

        // The grid highlights a piece when the equipped variant, which may be null, is one of its
        // own.
        public bool bContainsVariant(CharacterCustomizationItemVariant_SO _itemVariantSO) => Array.IndexOf(this.m_arItemVariants, _itemVariantSO) >= 0;

        #endregion Variants
    }
}
