using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// Shared base of pieces and variants: the name and icons the grid shows.
    /// </summary>
    public abstract class CharacterCustomizationItem_SO : ScriptableObject, ICharacterCustomizationGridItem
    {
        #region Fields & Properties

        [SerializeField] private string m_strDisplayName = null;

        // One icon per body type, indexed by (int)BodyType; an empty key means no icon, and the
        // grid then shows the display name instead.
        [SerializeField] private AssetReference[] m_arIconRefs = new AssetReference[0];

        public string strDisplayName { get => this.m_strDisplayName; }

        public abstract bool bIsVariant { get; }

        #endregion Fields & Properties

        #region Grid Item

        public abstract bool bIsAvailable(CharacterCustomizationContext _eContext);

        public AssetReference GetIconRef(BodyType _eBodyType) => this.m_arIconRefs[(int)_eBodyType];

        #endregion Grid Item
    }
}
