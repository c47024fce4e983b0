using UnityEngine;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// Every item the character creator offers, one list per grid category. Lists hold variants
    /// and pieces side by side; resting faces are not listed here because they belong to a face.
    /// </summary>
    public class CharacterCustomizationItemContainer : ScriptableObject
    {
        #region Fields & Properties

        // Empty rather than null, as Unity deserializes them, so the look-up and the randomizer
        // can walk every list.

        // Body Base
        [SerializeField] private CharacterCustomizationItem_SO[] m_arBodyTypes = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arIdlePoses = new CharacterCustomizationItem_SO[0];

        // Head Base
        [SerializeField] private CharacterCustomizationItem_SO[] m_arFaces = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arFaceDetails = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arEyebrows = new CharacterCustomizationItem_SO[0];

        // Body Style
        [SerializeField] private CharacterCustomizationItem_SO[] m_arTorsoClothing = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arWristAccessories = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arLegClothing = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arFootClothing = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arNeckAccessories = new CharacterCustomizationItem_SO[0];

        // Head Style
        [SerializeField] private CharacterCustomizationItem_SO[] m_arHairstyles = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arFaceAccessories = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arGlasses = new CharacterCustomizationItem_SO[0];
        [SerializeField] private CharacterCustomizationItem_SO[] m_arMakeup = new CharacterCustomizationItem_SO[0];

        public ICharacterCustomizationGridItem[] arBodyTypes { get => this.m_arBodyTypes; }
        public ICharacterCustomizationGridItem[] arIdlePoses { get => this.m_arIdlePoses; }

        public ICharacterCustomizationGridItem[] arFaces { get => this.m_arFaces; }
        public ICharacterCustomizationGridItem[] arFaceDetails { get => this.m_arFaceDetails; }
        public ICharacterCustomizationGridItem[] arEyebrows { get => this.m_arEyebrows; }

        public ICharacterCustomizationGridItem[] arTorsoClothing { get => this.m_arTorsoClothing; }
        public ICharacterCustomizationGridItem[] arWristAccessories { get => this.m_arWristAccessories; }
        public ICharacterCustomizationGridItem[] arLegClothing { get => this.m_arLegClothing; }
        public ICharacterCustomizationGridItem[] arFootClothing { get => this.m_arFootClothing; }
        public ICharacterCustomizationGridItem[] arNeckAccessories { get => this.m_arNeckAccessories; }

        public ICharacterCustomizationGridItem[] arHairstyles { get => this.m_arHairstyles; }
        public ICharacterCustomizationGridItem[] arFaceAccessories { get => this.m_arFaceAccessories; }
        public ICharacterCustomizationGridItem[] arGlasses { get => this.m_arGlasses; }
        public ICharacterCustomizationGridItem[] arMakeup { get => this.m_arMakeup; }

        #endregion Fields & Properties

        #region Look-up

        /// <summary>
        /// Finds a variant by asset name, so saved data keeps names rather than references and
        /// still resolves to the very objects the grids hold. Null when not found.
        /// </summary>
        public T GetItemVariant<T>(string _strName) where T : CharacterCustomizationItemVariant_SO
        {
            // Nothing equipped is saved as null, which JsonUtility writes back as an empty string.
            if (string.IsNullOrEmpty(_strName))
                return null;

            ICharacterCustomizationGridItem[][] arItemLists =
            {
                this.arBodyTypes, this.arIdlePoses,
                this.arFaces, this.arFaceDetails, this.arEyebrows,
                this.arTorsoClothing, this.arWristAccessories, this.arLegClothing, this.arFootClothing, this.arNeckAccessories,
                this.arHairstyles, this.arFaceAccessories, this.arGlasses, this.arMakeup
            };

            foreach (ICharacterCustomizationGridItem[] arItems in arItemLists)
            {
                T itemVariantSO = FindItemVariant<T>(arItems, _strName);

                if (itemVariantSO != null)
                    return itemVariantSO;
            }

            return null;
        }

        private static T FindItemVariant<T>(ICharacterCustomizationGridItem[] _arItems, string _strName) where T : CharacterCustomizationItemVariant_SO
        {
            foreach (ICharacterCustomizationGridItem IGridItem in _arItems)
            {
                if (IGridItem is T itemVariantSO && itemVariantSO.name == _strName)
                    return itemVariantSO;

                // Variants of pieces and resting faces of faces are saved by name as well.
                ICharacterCustomizationGridItem[] arNestedItems =
                    (IGridItem as CharacterCustomizationItemPiece_SO)?.arICharacterCustomizationGridItems ??
                    (IGridItem as FaceCustomizationItemData)?.arRestingFaces;

                if (arNestedItems == null)
                    continue;

                T nestedItemVariantSO = FindItemVariant<T>(arNestedItems, _strName);

                if (nestedItemVariantSO != null)
                    return nestedItemVariantSO;
            }

            return null;
        }

        #endregion Look-up
    }
}
