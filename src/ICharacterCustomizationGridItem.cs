using UnityEngine.AddressableAssets;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// What the item grid shows in one slot: a variant, which is equipped on click, or a piece,
    /// which groups variants.
    /// </summary>
    public interface ICharacterCustomizationGridItem
    {
        string strDisplayName { get; }
        bool bIsVariant { get; }

        bool bIsAvailable(CharacterCustomizationContext _eContext);
        AssetReference GetIconRef(BodyType _eBodyType);
    }
}
