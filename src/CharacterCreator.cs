/*
 * Keeps the character configuration being edited and the context it is edited in.
 * StartCharacterCreation sets the context, makes or takes a configuration, snapshots it for
 * reverting and raises the start and loaded events. The UI then writes each choice through the
 * setters, which store asset names, colours and slider values into that one configuration object.
 * SaveToLibrary, FinishCharacterCreation and RevertChangesAndFinish record or end the session
 * through static events. Setters and randomizers write into m_configuration, so a session must
 * have started before any of them is called.
 */
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.SaveLoad;
using LB_Utility.Singletons;
using System;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ELLEDEX.CharacterCreation
{
    /// <summary>
    /// Owns the character being edited. The UI writes every change through the setters here and
    /// reads the current state back from CharacterConfiguration.
    /// </summary>
    public class CharacterCreator : MonoBehaviourSingleton<CharacterCreator>
    {
        #region Fields & Properties

        /// <summary>
        /// The catalogue the randomizers draw from.
        /// </summary>
        [SerializeField] private CharacterCustomizationItemContainer m_customizationItems = null;
        [SerializeField] private GameObject m_goCustomizableCharacter = null;

        /// <summary>
        /// SetBodyAreaFocus moves this camera onto one of the two anchors.
        /// </summary>
        [SerializeField] private Transform m_trCamera = null;
        [SerializeField] private Transform m_trBodyCameraAnchor = null;
        [SerializeField] private Transform m_trHeadCameraAnchor = null;

        /// <summary>
        /// Decides which items the randomizers may pick; it is set at the start of each session.
        /// </summary>
        private CharacterCustomizationContext m_eContext = default;

        /// <summary>
        /// Null until the first session starts; every setter writes into it.
        /// </summary>
        private CharacterCustomizationSaveData m_configuration = null;

        // Taken at the start, because edits change the configuration in place.
        private CharacterCustomizationSaveData m_revertConfiguration = null;

        public CharacterCustomizationItemContainer CustomizationItems { get => this.m_customizationItems; }
        public GameObject CustomizableCharacterInstance { get => this.m_goCustomizableCharacter; }

        public CharacterCustomizationContext eContext { get => this.m_eContext; }
        public CharacterCustomizationSaveData CharacterConfiguration { get => this.m_configuration; }

        // Static so the UI can check it in its Awake, whether or not the creator exists yet.
        public static bool bActive { get; private set; }

        #endregion Fields & Properties

        #region Session

        /// <summary>
        /// Null data starts a new, randomized character.
        /// </summary>
        public void StartCharacterCreation(CharacterCustomizationContext _eContext, CharacterCustomizationSaveData _configuration)
        {
            // Set first: randomizing offers only the items available in this context.
            this.m_eContext = _eContext;

            // Data that is passed in is used as it is: it becomes the configuration and is edited
            // in place.
            if (_configuration == null)
            {
                // The randomizers write into the current configuration.
                _configuration = new CharacterCustomizationSaveData();
                this.m_configuration = _configuration;

                this.RandomizeBodyBase();
                this.RandomizeHeadBase();
                this.RandomizeBodyStyle();
                this.RandomizeHeadStyle();
            }

            // A JSON round trip gives a separate copy of the serialized fields, so later edits to
            // the configuration don't reach the snapshot.
            this.m_revertConfiguration = JsonUtility.FromJson<CharacterCustomizationSaveData>(JsonUtility.ToJson(_configuration));

            // Set before the event, so handlers already see the session as active.
            bActive = true;
            OnCharacterCreationStarted?.Invoke();

            // Loaded after the start event, so the UI has reset its name field before the loaded
            // name is written into it.
            this.LoadConfiguration(_configuration);
        }

        public void LoadConfiguration(CharacterCustomizationSaveData _configuration)
        {
            // The object itself is kept, not copied, so later edits change it.
            this.m_configuration = _configuration;

            OnConfigurationLoaded?.Invoke(this.m_configuration);
        }

        /// <summary>
        /// The library keeps one file per name, so a character without a usable name is not written
        /// there; export still goes on from _onSaved.
        /// </summary>
        public void SaveToLibrary(Action _onSaved = null)
        {
            // A name like Ann is written to the library, while an empty or whitespace name, or one
            // containing a slash, is not.
            if (this.bValidateName(this.m_configuration.m_strCharacterName))
                MonoBehaviourSingleton<SaveLoadManager>.Instance.SaveCharacterToLibrary(this.m_configuration);

            // Raised whether or not the library write happened.
            OnConfigurationSaved?.Invoke(this.m_configuration);

            _onSaved?.Invoke();
        }

        public void FinishCharacterCreation(FinishCustomizationMode _eFinishMode)
        {
            // Cleared before the event, so handlers already see the session as over.
            bActive = false;

            OnCharacterCreationFinished?.Invoke(_eFinishMode);
        }

        public void RevertChangesAndFinish()
        {
            // The snapshot object itself becomes the configuration, so it is what finish handlers
            // and CharacterConfiguration see.
            this.m_configuration = this.m_revertConfiguration;

            this.FinishCharacterCreation(FinishCustomizationMode.Reverted);
        }

        #endregion Session

        #region Name & Camera

        /// <summary>
        /// The library keeps one file per character name, so the name must be usable as a file
        /// name.
        /// </summary>
        public bool bValidateName(string _strName) => !string.IsNullOrWhiteSpace(_strName) && _strName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;

        public void SetCharacterName(string _strName)
        {
            this.m_configuration.m_strCharacterName = _strName;
        }

        public void SetBodyAreaFocus(BodyArea _eBodyArea)
        {
            // Any value other than Head moves the camera to the body anchor; only the position is
            // copied, and the camera's rotation stays as it is.
            this.m_trCamera.position = _eBodyArea == BodyArea.Head ? this.m_trHeadCameraAnchor.position : this.m_trBodyCameraAnchor.position;
        }

        #endregion Name & Camera

        #region Body Base

        public void SetBodyBaseCustomizationItem(CharacterCustomizationItemVariant_SO _itemVariantSO, BodyBaseCategory _eCategory)
        {
            // Skin colour, body shape and head shape are slider values, set on their own.
            switch (_eCategory)
            {
                // Other categories change nothing here.
                case BodyBaseCategory.BodyArchetype:
                    this.m_configuration.m_strBodyType = strGetName(_itemVariantSO);
                    break;
                case BodyBaseCategory.IdlePose:
                    this.m_configuration.m_strIdlePose = strGetName(_itemVariantSO);
                    break;
            }
        }

        public void SetSkinColorValues(float _fX, float _fY)
        {
            this.m_configuration.m_v2SkinColorSliderValues = new Vector2(_fX, _fY);
        }

        public void SetRelativeBodySize(float _fX, float _fY)
        {
            this.m_configuration.m_v2RelativeBodySize = new Vector2(_fX, _fY);
        }

        public void SetRelativeHeadSize(float _fX, float _fY)
        {
            this.m_configuration.m_v2RelativeHeadSize = new Vector2(_fX, _fY);
        }

        public void RandomizeBodyBase()
        {
            // Body type and idle pose go through the same setter the grid uses.
            this.SetBodyBaseCustomizationItem(this.GetRandomItemVariant<BodyTypeCustomizationItemData>(this.m_customizationItems.arBodyTypes), BodyBaseCategory.BodyArchetype);
            this.SetBodyBaseCustomizationItem(this.GetRandomItemVariant<CharacterCustomizationItemVariant_SO>(this.m_customizationItems.arIdlePoses), BodyBaseCategory.IdlePose);

            // The sliders run from 0 to 1 on both axes.
            this.SetSkinColorValues(Random.value, Random.value);
            this.SetRelativeBodySize(Random.value, Random.value);
            this.SetRelativeHeadSize(Random.value, Random.value);
        }

        #endregion Body Base

        #region Head Base

        public void SetFace(FaceCustomizationItemData _faceSO)
        {
            this.m_configuration.m_strFace = strGetName(_faceSO);
        }

        public void SetRestingFace(FacialExpressionCustomizationItemVariant_SO _restingFaceSO)
        {
            this.m_configuration.m_strRestingFace = strGetName(_restingFaceSO);
        }

        public void SetFaceDetails(TextureArrayCustomizationItemVariant_SO _faceDetailsSO)
        {
            this.m_configuration.m_strFaceDetails = strGetName(_faceDetailsSO);
        }

        public void SetEyebrows(TextureArrayCustomizationItemVariant_SO _eyebrowsSO)
        {
            this.m_configuration.m_strEyebrows = strGetName(_eyebrowsSO);
        }

        public void SetEyeColor1(Color _color)
        {
            this.m_configuration.m_eyeColor1 = _color;
        }

        public void SetEyeColor2(Color _color)
        {
            this.m_configuration.m_eyeColor2 = _color;
        }

        public void SetEyeColors(Color _color1, Color _color2)
        {
            this.SetEyeColor1(_color1);
            this.SetEyeColor2(_color2);
        }

        public void RandomizeHeadBase()
        {
            // Null when no face is available in this context, and the resting face is then cleared
            // as well.
            FaceCustomizationItemData faceSO = this.GetRandomItemVariant<FaceCustomizationItemData>(this.m_customizationItems.arFaces);
            this.SetFace(faceSO);

            // Resting faces belong to a face, so the one picked must come from the new face.
            this.SetRestingFace(faceSO == null ? null : this.GetRandomItemVariant<FacialExpressionCustomizationItemVariant_SO>(faceSO.arRestingFaces));

            this.SetFaceDetails(this.GetRandomItemVariant<TextureArrayCustomizationItemVariant_SO>(this.m_customizationItems.arFaceDetails));
            this.SetEyebrows(this.GetRandomItemVariant<TextureArrayCustomizationItemVariant_SO>(this.m_customizationItems.arEyebrows));

            // One colour for both eyes: odd eyes stay a choice made in the picker, which opens
            // equal colours in linked mode.
            Color eyeColor = GetRandomColor();
            this.SetEyeColors(eyeColor, eyeColor);
        }

        #endregion Head Base

        #region Body Style

        public void SetBodyStyleCustomizationItem(CharacterCustomizationItemVariant_SO _itemVariantSO, BodyStyleCategory _eCategory)
        {
            string strName = strGetName(_itemVariantSO);

            // A category without a case leaves the configuration unchanged.
            switch (_eCategory)
            {
                case BodyStyleCategory.TorsoClothing:
                    this.m_configuration.m_strTorsoClothing = strName;
                    break;
                case BodyStyleCategory.WristAccessory:
                    this.m_configuration.m_strWristAccessory = strName;
                    break;
                case BodyStyleCategory.LegClothing:
                    this.m_configuration.m_strLegClothing = strName;
                    break;
                case BodyStyleCategory.FootClothing:
                    this.m_configuration.m_strFootClothing = strName;
                    break;
                case BodyStyleCategory.NeckAccessory:
                    this.m_configuration.m_strNeckAccessory = strName;
                    break;
            }
        }

        public void RandomizeBodyStyle()
        {
            this.SetBodyStyleCustomizationItem(this.GetRandomItemVariant<CharacterCustomizationItemVariant_SO>(this.m_customizationItems.arTorsoClothing), BodyStyleCategory.TorsoClothing);
            this.SetBodyStyleCustomizationItem(this.GetRandomItemVariant<CharacterCustomizationItemVariant_SO>(this.m_customizationItems.arWristAccessories), BodyStyleCategory.WristAccessory);
            this.SetBodyStyleCustomizationItem(this.GetRandomItemVariant<CharacterCustomizationItemVariant_SO>(this.m_customizationItems.arLegClothing), BodyStyleCategory.LegClothing);
            this.SetBodyStyleCustomizationItem(this.GetRandomItemVariant<CharacterCustomizationItemVariant_SO>(this.m_customizationItems.arFootClothing), BodyStyleCategory.FootClothing);
            this.SetBodyStyleCustomizationItem(this.GetRandomItemVariant<CharacterCustomizationItemVariant_SO>(this.m_customizationItems.arNeckAccessories), BodyStyleCategory.NeckAccessory);
        }

        #endregion Body Style

        #region Head Style

        public void SetHairstyle(HairstyleCustomizationItemData _hairstyleSO)
        {
            this.m_configuration.m_strHairstyle = strGetName(_hairstyleSO);
        }

        public void SetBaseHairColor(Color _color)
        {
            this.m_configuration.m_baseHairColor = _color;
        }

        public void SetSecondHairColor(Color _color)
        {
            this.m_configuration.m_secondHairColor = _color;
        }

        public void SetBaseAndSecondHairColor(Color _baseColor, Color _secondColor)
        {
            this.SetBaseHairColor(_baseColor);
            this.SetSecondHairColor(_secondColor);
        }

        public void SetFaceAccessory(FaceAccessoryCustomizationItemVariant_SO _faceAccessorySO)
        {
            this.m_configuration.m_strFaceAccessory = strGetName(_faceAccessorySO);
        }

        public void SetGlasses(GlassesCustomizationItemVariant_SO _glassesSO)
        {
            this.m_configuration.m_strGlasses = strGetName(_glassesSO);
        }

        public void SetMakeup(TextureArrayCustomizationItemVariant_SO _makeupSO)
        {
            this.m_configuration.m_strMakeup = strGetName(_makeupSO);
        }

        public void RandomizeHeadStyle()
        {
            this.SetHairstyle(this.GetRandomItemVariant<HairstyleCustomizationItemData>(this.m_customizationItems.arHairstyles));
            // The base and second hair colours are drawn separately, unlike the single colour the
            // eyes share.
            this.SetBaseAndSecondHairColor(GetRandomColor(), GetRandomColor());
            this.SetFaceAccessory(this.GetRandomItemVariant<FaceAccessoryCustomizationItemVariant_SO>(this.m_customizationItems.arFaceAccessories));
            this.SetGlasses(this.GetRandomItemVariant<GlassesCustomizationItemVariant_SO>(this.m_customizationItems.arGlasses));
            this.SetMakeup(this.GetRandomItemVariant<TextureArrayCustomizationItemVariant_SO>(this.m_customizationItems.arMakeup));
        }

        #endregion Head Style

        #region Helpers

        // The configuration keeps asset names so it survives a restart; null stays null, meaning
        // nothing chosen.
        private static string strGetName(CharacterCustomizationItemVariant_SO _itemVariantSO) => _itemVariantSO == null ? null : _itemVariantSO.name;

        /// <summary>
        /// Picks among the items available in the current context, as the grid offers them. A
        /// piece stands for its variants, so picking one picks again among its variants. Null when
        /// nothing is available.
        /// </summary>
        private T GetRandomItemVariant<T>(ICharacterCustomizationGridItem[] _arItems) where T : CharacterCustomizationItemVariant_SO
        {
            // Filtered the way the grid filters, so the pick never leaves the current context.
            ICharacterCustomizationGridItem[] arAvailableItems = Array.FindAll(_arItems, x => x.bIsAvailable(this.m_eContext));

            if (arAvailableItems.Length == 0)
                return null;

            // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length
            // - 1.
            ICharacterCustomizationGridItem IGridItem = arAvailableItems[Random.Range(0, arAvailableItems.Length)];

            // In the player's context the catalogue's torso list offers seven entries. If Coat is
            // picked, the call repeats on its variants, where only CoatGrey is available, so
            // CoatGrey is returned. A piece with no available variant gives null.
            return IGridItem.bIsVariant
                ? (T)IGridItem
                : this.GetRandomItemVariant<T>(((CharacterCustomizationItemPiece_SO)IGridItem).arICharacterCustomizationGridItems);
        }

        /// <summary>
        /// Each channel is drawn from 0..1; the three-argument colour has an alpha of 1.
        /// </summary>
        private static Color GetRandomColor() => new Color(Random.value, Random.value, Random.value);

        #endregion Helpers

        #region Delegates & Events

        /// <summary>
        /// Static events, so the UI can subscribe without a creator instance. A session raises
        /// Started and then Loaded, and ends with Finished.
        /// </summary>
        public static event Action OnCharacterCreationStarted = null;
        public static event Action<CharacterCustomizationSaveData> OnConfigurationLoaded = null;
        public static event Action<CharacterCustomizationSaveData> OnConfigurationSaved = null;
        public static event Action<FinishCustomizationMode> OnCharacterCreationFinished = null;

        #endregion Delegates & Events
    }
}
