/*
 * Holds one character as plain values: a name, slider and size vectors, four colors and one
 * asset-name string per item slot. Each item property turns its string into an item by asking the
 * CharacterCreator singleton's CustomizationItems on every read, typed to the subtype that slot
 * expects. Nothing is cached, so a name written to a field counts at the next read. The fields can
 * be filled, copied and serialized without the creator, but reading any item property goes through
 * MonoBehaviourSingleton<CharacterCreator>.Instance.
 */
using ELLEDEX.CharacterCreation.Items;
using LB_Utility.Singletons;
using System;
using UnityEngine;

namespace ELLEDEX.CharacterCreation
{
    /// <summary>
    /// One character, as kept in the library and exported to files. Items are stored by asset
    /// name, not by reference, so an exported file stays valid in the next run; the properties
    /// resolve them to the container's own objects, which the item grids compare by reference.
    /// Only the public fields are serialized (JsonUtility).
    /// </summary>
    [Serializable]
    public class CharacterCustomizationSaveData
    {
        #region Fields

        public string m_strCharacterName;

        public Vector2 m_v2SkinColorSliderValues;
        /// <summary>
        /// No range is enforced on the sizes or slider values here, so whatever a loaded file holds
        /// reaches the code that applies them unchanged.
        /// </summary>
        public Vector2 m_v2RelativeBodySize;
        public Vector2 m_v2RelativeHeadSize;

        /// <summary>
        /// Colors are kept by value, channel for channel, with no clamping on load.
        /// </summary>
        public Color m_eyeColor1;
        public Color m_eyeColor2;
        public Color m_baseHairColor;
        public Color m_secondHairColor;

        // Asset names of the chosen items; null or empty when nothing is chosen.
        public string m_strBodyType;
        public string m_strIdlePose;
        public string m_strFace;
        public string m_strRestingFace;
        public string m_strFaceDetails;
        public string m_strEyebrows;
        public string m_strTorsoClothing;
        public string m_strWristAccessory;
        public string m_strLegClothing;
        public string m_strFootClothing;
        public string m_strNeckAccessory;
        public string m_strHairstyle;
        public string m_strFaceAccessory;
        public string m_strGlasses;
        public string m_strMakeup;

        #endregion Fields

        #region Items

        /// <summary>
        /// Item properties have no setter: to change a slot, write its m_str field. The property's
        /// type tells the lookup which item subtype that slot expects.
        /// </summary>
        public BodyTypeCustomizationItemData BodyTypeData { get => GetItemVariant<BodyTypeCustomizationItemData>(this.m_strBodyType); }
        public CharacterCustomizationItemVariant_SO IdlePose { get => GetItemVariant<CharacterCustomizationItemVariant_SO>(this.m_strIdlePose); }

        public FaceCustomizationItemData Face { get => GetItemVariant<FaceCustomizationItemData>(this.m_strFace); }
        public FacialExpressionCustomizationItemVariant_SO RestingFace { get => GetItemVariant<FacialExpressionCustomizationItemVariant_SO>(this.m_strRestingFace); }
        /// <summary>
        /// FaceDetails, Eyebrows and Makeup request the same variant type and differ only in which
        /// field supplies the name.
        /// </summary>
        public TextureArrayCustomizationItemVariant_SO FaceDetails { get => GetItemVariant<TextureArrayCustomizationItemVariant_SO>(this.m_strFaceDetails); }
        public TextureArrayCustomizationItemVariant_SO Eyebrows { get => GetItemVariant<TextureArrayCustomizationItemVariant_SO>(this.m_strEyebrows); }

        public CharacterCustomizationItemVariant_SO TorsoClothing { get => GetItemVariant<CharacterCustomizationItemVariant_SO>(this.m_strTorsoClothing); }
        public CharacterCustomizationItemVariant_SO WristAccessory { get => GetItemVariant<CharacterCustomizationItemVariant_SO>(this.m_strWristAccessory); }
        public CharacterCustomizationItemVariant_SO LegClothing { get => GetItemVariant<CharacterCustomizationItemVariant_SO>(this.m_strLegClothing); }
        public CharacterCustomizationItemVariant_SO FootClothing { get => GetItemVariant<CharacterCustomizationItemVariant_SO>(this.m_strFootClothing); }
        public CharacterCustomizationItemVariant_SO NeckAccessory { get => GetItemVariant<CharacterCustomizationItemVariant_SO>(this.m_strNeckAccessory); }

        public HairstyleCustomizationItemData Hairstyle { get => GetItemVariant<HairstyleCustomizationItemData>(this.m_strHairstyle); }
        public FaceAccessoryCustomizationItemVariant_SO FaceAccessory { get => GetItemVariant<FaceAccessoryCustomizationItemVariant_SO>(this.m_strFaceAccessory); }
        public GlassesCustomizationItemVariant_SO Glasses { get => GetItemVariant<GlassesCustomizationItemVariant_SO>(this.m_strGlasses); }
        public TextureArrayCustomizationItemVariant_SO Makeup { get => GetItemVariant<TextureArrayCustomizationItemVariant_SO>(this.m_strMakeup); }

        /// <summary>
        /// Every item property comes through here. The container's GetItemVariant does the name
        /// lookup and the typing, so the result for an unknown, null or empty name is decided
        /// there, not in this class.
        /// </summary>
        private static T GetItemVariant<T>(string _strName) where T : CharacterCustomizationItemVariant_SO => MonoBehaviourSingleton<CharacterCreator>.Instance.CustomizationItems.GetItemVariant<T>(_strName);

        #endregion Items
    }
}
