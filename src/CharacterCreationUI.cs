/*
 * Drives the character creation screen. It listens to CharacterCreator start, finish and load
 * events, shows or hides itself, and turns customization areas and category buttons into one open
 * editing tool at a time: the item grid, the 2D size slider, the skin color slider, the dual color
 * picker or the name field. Category buttons record the active head or body category, then load
 * the grid or preset a tool from the current configuration. Tool callbacks send edits back to
 * CharacterCreator according to the active customization mode and category. Each mode remembers
 * its last grid page while the same category is reopened, and this memory is cleared on hide.
 */
using LB_Utility.Singletons;
using ELLEDEX.Audio;
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.Platforms;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using Rewired;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Ingame.CharacterCreation
{
    /// <summary>
    /// Derives from UIScreenBase, which supplies Show, Hide, bVisible and the OnShowInternal and
    /// OnHideInternal hooks used below; Awake calls base.Awake before doing its own setup.
    /// </summary>
    public class CharacterCreationUI : UIScreenBase
    {
        /// <summary>
        /// Which editor is currently open. GetEditingTool maps each value to a RectTransform, with
        /// None and Name mapping to null. HairColorPicker and EyeColorPicker share one dual color
        /// picker object, and Slider2D is the size slider used for both body shape and head shape.
        /// </summary>
        private enum EditingTool
        {
            None,
            ItemGrid,
            Slider2D,
            HairColorPicker,
            TextureColorPicker,
            EyeColorPicker,
            Name
        }
        
        /// <summary>
        /// Scene reference used for every configuration read and every edit. Awake separately
        /// subscribes to CharacterCreator's static events, and OnCharacterCreationStarted reads the
        /// singleton instance rather than this field.
        /// </summary>
        [SerializeField]
        private CharacterCreator m_characterCreator = null;

        /// <summary>
        /// Hovering it clears the active customization area. SetSliderInputDown hides its
        /// GameObject while submit is held on a slider or picker tool.
        /// </summary>
        [SerializeField]
        private Selectable m_backgroundSelectable = null;

        /// <summary>
        /// Shown together with the export button only in the Locked_Editing and Player contexts;
        /// see UpdateMenuButtons.
        /// </summary>
        [SerializeField]
        private GameObject m_goMenuButtonSpacingLeft = null;
        
        [SerializeField]
        private GameObject m_goExportBtn = null;

        /// <summary>
        /// Hidden in the Locked_Editing context. Its select, value-changed and end-edit events
        /// drive the Name tool, the validity colouring and the committed character name.
        /// </summary>
        [SerializeField]
        private TMP_InputField m_nameInputField = null;
        
        /// <summary>
        /// Used on the typed text while the name fails validation, and on the placeholder when save
        /// or finish is attempted with an invalid name.
        /// </summary>
        [SerializeField]
        private Color m_invalidNameColor = Color.red;
        
        [SerializeField]
        private CustomLocalizedString m_onScreenKeyboardDescription = null;

        /// <summary>
        /// Save and finish both use bButtonValidateCurrentCharacterName as their ValidateAction,
        /// which is assigned in Awake.
        /// </summary>
        [SerializeField]
        private UIButton m_saveButton = null;
        
        [SerializeField]
        private UIButton m_finishButton = null;

        /// <summary>
        /// Played together with m_sfxInvalidName whenever the button validator sees an invalid
        /// name.
        /// </summary>
        [SerializeField]
        private Animation m_animInvalidName = null;

        [SerializeField]
        private AudioClipData m_sfxInvalidName = null;
        
        /// <summary>
        /// Rewired action ids chosen in the inspector from RewiredConsts.Actions. This one is
        /// ignored while submit is held on a slider or picker, so a tool cannot be closed in the
        /// middle of a drag.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
        private int m_iCloseEditingToolAction = 0;
        
        /// <summary>
        /// Activates the name field, except while the name is already being edited or on the pass
        /// right after editing ended.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
        private int m_iEditNameAction = 0;
        
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
        private int m_iChangeGridPageLeftAction = 0;
        
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
        private int m_iChangeGridPageRightAction = 0;

        /// <summary>
        /// A single grid serves every item category. LoadCustomizationItemList refills it with each
        /// category's items and grid shape.
        /// </summary>
        [SerializeField]
        private CharacterCustomizationItemGrid m_clothingItemGrid = null;
        
        /// <summary>
        /// This GameObject is what SetActiveEditingTool positions, shows and hides. The BoxSlider
        /// inside it is fetched in InitializeEditingTools, and it serves both the body shape and
        /// head shape categories.
        /// </summary>
        [SerializeField]
        private GameObject m_goSizeSlider = null;
        
        /// <summary>
        /// GameObject shown for the TextureColorPicker tool. The BoxSlider inside it edits the skin
        /// color values.
        /// </summary>
        [SerializeField]
        private GameObject m_goSkinColorSlider = null;
        
        /// <summary>
        /// Shared by the eye color and hair color categories. OnDualColorPickerColorChanged decides
        /// from the active mode and category which of the two receives a change.
        /// </summary>
        [SerializeField]
        private DualColorPicker m_dualColorPicker = null;

        /// <summary>
        /// Points at the character instance only while the screen is shown. Its inputs are enabled
        /// on show and disabled, reset and untargeted on hide.
        /// </summary>
        [SerializeField]
        private UiTransformRotationHandler m_characterRotationHandler = null;
        
        /// <summary>
        /// Grid shapes per category. Each Vector2Int is passed unchanged to
        /// m_clothingItemGrid.LoadItems when its category is opened.
        /// </summary>
        [SerializeField]
        private Vector2Int m_v2IBodyArchetypeGridShape = new Vector2Int(2,1);

        [SerializeField]
        private Vector2Int m_v2IIdlePosesGridShape = new Vector2Int(3,2);
        
        [SerializeField]
        private Vector2Int m_v2IFaceArchetypeGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IEyebrowTypeGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IFaceDetailsGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IMakeupGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IRestingFaceGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IHairstyleGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IFaceAccessoryGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IGlassesGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2INeckAccessoryGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2ITorsoClothingGridShape = new Vector2Int(3,2);
        
        [SerializeField]
        private Vector2Int m_v2ILegClothingGridShape = new Vector2Int(3,2);
        
        [SerializeField]
        private Vector2Int m_v2IFootClothingGridShape = new Vector2Int(3,3);
        
        [SerializeField]
        private Vector2Int m_v2IWristAccessoryGridShape = new Vector2Int(3,3);
        
        /// <summary>
        /// Filled from the child BoxSlider components in InitializeEditingTools and null until
        /// Awake has run.
        /// </summary>
        private BoxSlider m_sizeSlider = null;
        private BoxSlider m_skinColorSlider = null;
        

        /// <summary>
        /// The area the pointer or selection last made active. It receives SetVisualState calls as
        /// tools open and close, and its RectTransform becomes the tool anchor.
        /// </summary>
        private CharacterCustomizationUIArea m_activeCustomizationArea = null;

        /// <summary>
        /// The category last picked in each mode. These values route slider, color and grid results
        /// back to CharacterCreator, and they are not reset when the screen hides.
        /// </summary>
        private HeadBaseCategory m_eActiveHeadBaseCategory = HeadBaseCategory.FaceArchetype;
        private BodyBaseCategory m_eActiveBodyBaseCategory = BodyBaseCategory.BodyArchetype;
        
        private HeadStyleCategory m_eActiveHeadStyleCategory = HeadStyleCategory.Hairstyle;
        private BodyStyleCategory m_eActiveBodyStyleCategory = BodyStyleCategory.TorsoClothing;

        /// <summary>
        /// Copies the active area's mode and is None when no area is active. It decides which
        /// category field and which page memory apply.
        /// </summary>
        private CharacterCustomizationMode m_eActiveCustomizationMode = CharacterCustomizationMode.None;

        // Grids
        private HeadBaseCategory m_eLastHeadBaseCategoryInGrid = HeadBaseCategory.LastEntryMarker;
        /// <summary>
        /// Each mode pairs the category last loaded into the grid with the page last shown for it.
        /// LastEntryMarker means nothing has been loaded since the last hide, so any category
        /// counts as new. The stored page is reused only while the same category is reopened.
        /// </summary>
        private int m_iLastHeadBaseGridPage = 0;
        
        private BodyBaseCategory m_eLastBodyBaseCategoryInGrid = BodyBaseCategory.LastEntryMarker;
        private int m_iLastBodyBaseGridPage = 0;
        
        private HeadStyleCategory m_eLastHeadStyleCategoryInGrid = HeadStyleCategory.LastEntryMarker;
        private int m_iLastHeadStyleGridPage = 0;
        
        private BodyStyleCategory m_eLastBodyStyleCategoryInGrid = BodyStyleCategory.LastEntryMarker;
        private int m_iLastBodyStyleGridPage = 0;
        
        // Editing
        private EditingTool m_eActiveEditingTool = EditingTool.None;

        /// <summary>
        /// RectTransform of the open tool, or null for None and Name. SetActiveEditingTool hides it
        /// before it switches to another tool.
        /// </summary>
        private RectTransform m_rtActiveEditingTool = null;

        /// <summary>
        /// RectTransform of the active area. A newly opened tool copies its anchoredPosition. When
        /// it is null, the tool keeps wherever it was last placed.
        /// </summary>
        private RectTransform m_rtEditingToolAnchor = null;
        
        /// <summary>
        /// Starts true and is updated on every text change and every configuration load. It is the
        /// only thing the save and finish validator checks.
        /// </summary>
        private bool m_bNameValid = true;
        
        /// <summary>
        /// Set when editing ends and cleared at the end of the next HandleEditingToolInputs pass,
        /// so the edit-name action cannot reactivate the field on that one pass.
        /// </summary>
        private bool m_bIgnoreInputFieldActivation = false;
        /// <summary>
        /// True while submit is held on a slider or picker tool. It always mirrors the background
        /// selectable being inactive, and it blocks the close action.
        /// </summary>
        private bool m_bSliderInputDown = false;
        
        /// <summary>
        /// Shortcut to the creator's item collections, evaluated again on every access.
        /// </summary>
        private CharacterCustomizationItemContainer m_customizationItems => m_characterCreator.CustomizationItems;

        protected override void Awake()
        {
            base.Awake();
            
            // Must run before any event or button can open a tool, because the BoxSlider fields
            // are fetched here and every tool starts hidden.
            InitializeEditingTools();

            // Both buttons share one validator, which plays the invalid-name feedback and returns
            // m_bNameValid.
            m_finishButton.ValidateAction = bButtonValidateCurrentCharacterName;
            m_saveButton.ValidateAction = bButtonValidateCurrentCharacterName;
            
            m_nameInputField.onSelect.AddListener(OnSelectInputField);
            m_nameInputField.onEndEdit.AddListener(OnInputFieldEndEdit);
            m_nameInputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            
            m_backgroundSelectable.OnPointerEntered += OnPointerEnteredBackgroundSelectable;
            
            // Static events, so the handlers stay registered independent of this object's enabled
            // state until removed; only the area subscription is removed, in OnDisable.
            CharacterCustomizationUIArea.OnActiveCustomizationAreaChanged += OnActiveCustomizationAreaChanged;

            CharacterCreator.OnCharacterCreationStarted += OnCharacterCreationStarted;
            CharacterCreator.OnConfigurationLoaded += OnConfigurationLoaded;

            // If creation is already running when this screen wakes, its start event has already
            // fired, so the start handler is called directly to catch up.
            if (CharacterCreator.bActive)
            {
                OnCharacterCreationStarted();
            }
        }

        private void Start()
        {
            // Disable raycasting on the texts to prevent the mouse from Hovering over it.
            m_nameInputField.GetComponentInChildren<TMP_SelectionCaret>().raycastTarget = false;
        }

        /// <summary>
        /// Fetches the slider components, connects every tool's change callback to its routing
        /// method and hides all tools. SetActiveEditingTool therefore starts from a state where
        /// none is visible.
        /// </summary>
        private void InitializeEditingTools()
        {
            m_skinColorSlider = m_goSkinColorSlider.GetComponentInChildren<BoxSlider>();
            m_skinColorSlider.OnValueChanged.AddListener(OnSkinColorSliderValueChanged); 
            m_goSkinColorSlider.gameObject.SetActive(false);
            
            m_sizeSlider = m_goSizeSlider.GetComponentInChildren<BoxSlider>();
            m_sizeSlider.OnValueChanged.AddListener(OnSizeSliderValueChanged);
            m_goSizeSlider.gameObject.SetActive(false);
            
            // Grid items are created once here and reused by every later LoadItems call.
            m_clothingItemGrid.InitializeGridItems();
            m_clothingItemGrid.gameObject.SetActive(false);
            m_clothingItemGrid.OnItemVariantSelected += OnItemVariantSelected;
            m_clothingItemGrid.OnPageChanged += OnItemGridPageChanged;
            
            m_dualColorPicker.OnColorChanged += OnDualColorPickerColorChanged;
            m_dualColorPicker.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the name field for a new session: clears the text, shows the placeholder, and
        /// calls the value-changed handler by hand so validity and colours are recomputed for the
        /// empty name.
        /// </summary>
        private void OnCharacterCreationStarted()
        {
            m_nameInputField.text = string.Empty;
            m_nameInputField.placeholder.gameObject.SetActive(true);
            OnInputFieldValueChanged(string.Empty);
            // Name editing is unavailable in the Locked_Editing context, so the field is hidden
            // there.
            m_nameInputField.gameObject.SetActive(MonoBehaviourSingleton<CharacterCreator>.Instance.eContext != CharacterCustomizationContext.Locked_Editing);

            // Subscribed for each session and removed again in OnCharacterCreationFinished when
            // that finish arrives.
            CharacterCreator.OnCharacterCreationFinished += OnCharacterCreationFinished;
            
            // The menu buttons are refreshed before Show so they already match the creator's
            // context when the screen appears.
            UpdateMenuButtons();
            Show();
        }

        /// <summary>
        /// The finish mode is not examined here; every kind of finish unsubscribes and hides the
        /// screen.
        /// </summary>
        private void OnCharacterCreationFinished(FinishCustomizationMode _eFinishMode)
        {
            CharacterCreator.OnCharacterCreationFinished -= OnCharacterCreationFinished;
            Hide();
        }

        /// <summary>
        /// Example: in the Player or Locked_Editing context the export button and its left spacer
        /// are both shown; in any other context both are hidden.
        /// </summary>
        private void UpdateMenuButtons()
        {
            CharacterCustomizationContext eContext = m_characterCreator.eContext;
            bool bShowMenubuttonsForNormalCharacterMenu =
                eContext == CharacterCustomizationContext.Locked_Editing ||
                eContext == CharacterCustomizationContext.Player;
            m_goMenuButtonSpacingLeft.SetActive(bShowMenubuttonsForNormalCharacterMenu);
            m_goExportBtn.SetActive(bShowMenubuttonsForNormalCharacterMenu);
        }

        protected override void OnShowInternal()
        {
            // Uses the character instance the creator holds at the moment of showing, so that
            // instance must exist before Show is called.
            m_characterRotationHandler.SetTarget(m_characterCreator.CustomizableCharacterInstance.transform);
            m_characterRotationHandler.EnableInputs();
        }

        /// <summary>
        /// Besides releasing the character, this forgets all grid category and page memory, so the
        /// next session opens every grid on page 0.
        /// </summary>
        protected override void OnHideInternal()
        {
            m_characterRotationHandler.DisableInputs();
            m_characterRotationHandler.ResetRotation();
            m_characterRotationHandler.SetTarget(null);
            
            m_eLastBodyBaseCategoryInGrid =  BodyBaseCategory.LastEntryMarker;
            m_eLastBodyStyleCategoryInGrid =  BodyStyleCategory.LastEntryMarker;
            m_eLastHeadBaseCategoryInGrid =  HeadBaseCategory.LastEntryMarker;
            m_eLastHeadStyleCategoryInGrid =  HeadStyleCategory.LastEntryMarker;
            
            m_iLastBodyBaseGridPage = 0;
            m_iLastBodyStyleGridPage = 0;
            m_iLastHeadBaseGridPage = 0;
            m_iLastHeadStyleGridPage = 0;
        }

        /// <summary>
        /// Removes the area subscription. The mouse dependency is dropped only if the UIManager
        /// singleton still exists; when it is null the method returns early.
        /// </summary>
        private void OnDisable()
        {
            CharacterCustomizationUIArea.OnActiveCustomizationAreaChanged -= OnActiveCustomizationAreaChanged;
            
            if (MonoBehaviourSingleton<UIManager>.Instance == null)
            {
                return;
            }
            
            MonoBehaviourSingleton<UIManager>.Instance.RemovePlayerMouseDependency(this, true);
            
        }

        /// <summary>
        /// Input is polled only while the screen is visible.
        /// </summary>
        protected override void Update()
        {
            if (!bVisible)
            {
                return;
            }
            
            HandleEditingToolInputs();
        }

        /// <summary>
        /// Runs once per visible frame in a fixed order: grid paging, name activation, tracking the
        /// slider hold, tool closing, and finally clearing the ignore flag. Clearing it last makes
        /// it suppress name activation for exactly one pass.
        /// </summary>
        private void HandleEditingToolInputs()
        {
            if (m_eActiveEditingTool == EditingTool.ItemGrid)
            {
                // Left is checked first, so if both switch inputs go down in the same frame only
                // one page back is taken. ChangeGridPage receives a signed step.
                if (MonoBehaviourSingleton<UIManager>.Instance.bUiSwitchLeftPrimaryInputDown())
                {
                    m_clothingItemGrid.ChangeGridPage(-1);
                }
                else if (MonoBehaviourSingleton<UIManager>.Instance.bUiSwitchRightPrimaryInputDown())
                {
                    m_clothingItemGrid.ChangeGridPage(1);
                }
            }
            
            // Check if the name Input Field can be edited
            if (m_eActiveEditingTool != EditingTool.Name &&
                !m_bIgnoreInputFieldActivation && 
                MonoBehaviourSingleton<UIManager>.Instance.bButtonDown(m_iEditNameAction))
            {
                m_nameInputField.ActivateInputField();
            }

            if (m_eActiveEditingTool != EditingTool.None)
            {
                // Check if this editing tool is a slider. If this is the case, set m_bSliderInputDown and block
                // the BackgroundSelectable to prevent Pointer Up Events.
                switch (m_eActiveEditingTool)
                {
                    case EditingTool.Slider2D:
                    case EditingTool.HairColorPicker:
                    case EditingTool.TextureColorPicker:
                    case EditingTool.EyeColorPicker:
                        // The held state of the UI submit action, queried every frame while one of
                        // these tools is open.
                        SetSliderInputDown(MonoBehaviourSingleton<UIManager>.Instance.bButtonHeld(
                                MonoBehaviourSingleton<UIManager>.Instance.iUISubmitAction));
                        break;
                    default:
                        // The item grid and name editing have no drag, so any earlier hold state
                        // is cleared.
                        SetSliderInputDown(false);
                        break;
                }

                // Closing is skipped while a hold is in progress, so a tool stays open during a
                // drag.
                if (!m_bSliderInputDown &&
                    MonoBehaviourSingleton<UIManager>.Instance.bButtonDown(m_iCloseEditingToolAction))
                {
                    CloseActiveEditingTool();
                }
            }

            if (m_bIgnoreInputFieldActivation)
            {
                m_bIgnoreInputFieldActivation = false;
            }
        }

        /// <summary>
        /// Changes the background's active state only on a real transition, so calling this every
        /// frame with the same value does not toggle the GameObject again.
        /// </summary>
        private void SetSliderInputDown(bool _bValue)
        {
            if (m_bSliderInputDown == _bValue)
            {
                return;
            }

            m_bSliderInputDown = _bValue;

            m_backgroundSelectable.gameObject.SetActive(!m_bSliderInputDown);
        }

        private void CloseActiveEditingTool()
        {
            // Special case for the item grid. When a variant list is open, the cached item list is loaded again instead of closing the grid
            if (m_eActiveEditingTool == EditingTool.ItemGrid && m_clothingItemGrid.bHasOpenVariantDataSO)
            {
                m_clothingItemGrid.LoadCachedItemDataList();
                return;
            }
            
            // Every other case closes the tool, which also makes the active area clickable again.
            SetActiveEditingTool(EditingTool.None);
        }

        /// <summary>
        /// Switches tools in this order: hide the old tool, look up the new one, move it onto the
        /// area anchor and show it, then update the area's visual state and clear any slider hold.
        /// Asking for the tool that is already open does nothing. For example, body shape followed
        /// by head shape both use Slider2D, so the slider is not moved or reshown; the caller still
        /// loads new values into it.
        /// </summary>
        private void SetActiveEditingTool(EditingTool _eActiveTool)
        {
            if (m_eActiveEditingTool == _eActiveTool)
            {
                return;
            }
            
            if (m_rtActiveEditingTool != null)
            {
                // Disable last active editing tool
                m_rtActiveEditingTool.gameObject.SetActive(false);
            }

            m_eActiveEditingTool = _eActiveTool;
            m_rtActiveEditingTool = GetEditingTool(m_eActiveEditingTool);

            // Null for None and Name, so neither of them shows an object.
            if (m_rtActiveEditingTool != null)
            {
                // Set position and enable new editing tool
                if (m_rtEditingToolAnchor != null)
                {
                    m_rtActiveEditingTool.anchoredPosition = m_rtEditingToolAnchor.anchoredPosition;
                }
                m_rtActiveEditingTool.gameObject.SetActive(true);
            }

            if (m_activeCustomizationArea != null)
            {
                // Toggle clickable state of customization area. It stays clickable only while no editing tool is open and the name is not being edited
                m_activeCustomizationArea.SetVisualState(m_rtActiveEditingTool == null && m_eActiveEditingTool != EditingTool.Name);
            }
            
            // Reset Slider Input Down
            SetSliderInputDown(false);
        }

        /// <summary>
        /// Hair and eye color return the same picker. Switching between them hides that object and
        /// shows it again at the anchor. Values without a case throw. The as cast yields null for a
        /// transform that is not a RectTransform.
        /// </summary>
        private RectTransform GetEditingTool(EditingTool _eEditingTool)
        {
            switch (_eEditingTool)
            {
                case EditingTool.Name:
                case EditingTool.None:
                    return null;
                case EditingTool.ItemGrid:
                    return m_clothingItemGrid.transform as RectTransform;
                case EditingTool.Slider2D:
                    return m_goSizeSlider.transform as RectTransform;
                case EditingTool.HairColorPicker:
                case EditingTool.EyeColorPicker:
                    return m_dualColorPicker.transform as RectTransform;
                case EditingTool.TextureColorPicker:
                    return m_goSkinColorSlider.transform as RectTransform;
                default:
                    throw new ArgumentOutOfRangeException(nameof(_eEditingTool));
            }
        }
        
        /// <summary>
        /// The size slider is shared, so the value goes to whichever shape the current body base
        /// category names. In any other category the change is dropped.
        /// </summary>
        private void OnSizeSliderValueChanged(float _fValueX, float _fValueY)
        {
            switch (m_eActiveBodyBaseCategory)
            {
                case BodyBaseCategory.BodyShape:
                    OnBodySliderValueChanged(_fValueX, _fValueY);
                    break;
                case BodyBaseCategory.HeadShape:
                    OnHeadSliderValueChanged(_fValueX, _fValueY);
                    break;
            }
        }
        
        /// <summary>
        /// A picker change is applied only in HeadBase mode with EyeColor, or in HeadStyle mode
        /// with HairColor. In any other combination it is ignored.
        /// </summary>
        private void OnDualColorPickerColorChanged(Color _color, DualColorPicker.EditingMode _eEditingMode)
        {
            switch (m_eActiveCustomizationMode)
            {
                case CharacterCustomizationMode.HeadBase:
                    if (m_eActiveHeadBaseCategory == HeadBaseCategory.EyeColor)
                    {
                        OnEyeColorChanged(_color, _eEditingMode);
                    }
                    break;
                case CharacterCustomizationMode.HeadStyle:
                    if (m_eActiveHeadStyleCategory == HeadStyleCategory.HairColor)
                    {
                        OnHairColorChanged(_color, _eEditingMode);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Uses SetTextWithoutNotify, so loading a saved name does not run the validity colouring.
        /// The validity itself follows the loaded name, so save and finish accept it.
        /// </summary>
        private void OnConfigurationLoaded(CharacterCustomizationSaveData _config)
        {
            m_nameInputField.SetTextWithoutNotify(_config.m_strCharacterName);
            m_bNameValid = m_characterCreator.bValidateName(_config.m_strCharacterName);
        }
        
        /// <summary>
        /// Selecting the field counts as opening the Name tool. This closes any other tool and
        /// makes the active area unclickable.
        /// </summary>
        private void OnSelectInputField(string _strName)
        {
            SetActiveEditingTool(EditingTool.Name);
            m_nameInputField.placeholder.gameObject.SetActive(false);
            
            // Check if it's a player with registered joystick input and opens the OnScreenKeyboard
            if (MonoBehaviourSingleton<UIManager>.Instance.bUiPlayerJoystickInput())
            {
                // With joystick input, an on-screen keyboard is requested with the field's
                // character limit and current text. The callback ignores cancelled input. On
                // submit, the text setter (unlike SetTextWithoutNotify) runs the value-changed
                // check again, and the field is then deactivated.
                OnScreenKeyboard.bShowOnScreenKeyboard((uint) m_nameInputField.characterLimit, m_nameInputField.text,
                    m_onScreenKeyboardDescription.strGetLocalizedText(),
                    (_strText, _bSubmitted) =>
                    {
                        if (!_bSubmitted)
                        {
                            return;
                        }
                        
                        m_nameInputField.text = _strText;
                        m_nameInputField.DeactivateInputField(false);
                    });
            }
        }

        private void OnInputFieldValueChanged(string _strName)
        {
            // Check whether the name is valid. Only used to display whether this name is valid or not
            m_bNameValid = m_characterCreator.bValidateName(_strName);
            // Example: a name that fails bValidateName is drawn in m_invalidNameColor, which is
            // red by default, and turns white again on the first keystroke that makes it valid.
            m_nameInputField.textComponent.color = m_bNameValid ? Color.white : m_invalidNameColor;
            
            // Make sure the placeholder is always white
            m_nameInputField.placeholder.color = Color.white;
        }

        private void OnInputFieldEndEdit(string _strName)
        {
            // Commits the field's text to the creator whether it is valid or not. Validity is
            // enforced only later, by the save and finish validator.
            m_characterCreator.SetCharacterName(_strName);
            
            // Only the Name tool is closed here. If some other tool was opened in the meantime, it
            // stays open.
            if (m_eActiveEditingTool == EditingTool.Name)
            {
                SetActiveEditingTool(EditingTool.None);
            }
            
            // An empty name brings the placeholder back, since selecting the field hid it.
            if (String.IsNullOrEmpty(_strName))
            {
                m_nameInputField.placeholder.gameObject.SetActive(true);
            }

            m_bIgnoreInputFieldActivation = true;

            // Clears the field's selection. The call is skipped while the EventSystem is already
            // in the middle of changing selection, where SetSelectedGameObject must not be called.
            if (EventSystem.current.currentSelectedGameObject == m_nameInputField.gameObject &&
                !EventSystem.current.alreadySelecting)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
        
        /// <summary>
        /// Validator for both buttons. It does not run bValidateName again; it reports
        /// m_bNameValid. Example: after an invalid name was typed, pressing finish tints the
        /// placeholder, plays m_animInvalidName and the invalid-name sound, and returns false. A
        /// valid name resets the placeholder to white and returns true.
        /// </summary>
        private bool bButtonValidateCurrentCharacterName()
        {
            // Tint the placeholder when the name is invalid
            m_nameInputField.placeholder.color = m_bNameValid ? Color.white : m_invalidNameColor;
            
            if (!m_bNameValid)
            {
                m_animInvalidName.Play();
                UIAudio.PlayOneShot(m_sfxInvalidName);
            }

            return m_bNameValid;
        }

        /// <summary>
        /// Passes null as the new active area, so moving onto the background deactivates the
        /// current one.
        /// </summary>
        private void OnPointerEnteredBackgroundSelectable()
        {
            CharacterCustomizationUIArea.SetActiveCustomizationArea(null);
        }

        /// <summary>
        /// Restores the previous area's visual state, takes the new area's mode and RectTransform
        /// as the anchor, focuses the camera on head or body, and then closes the open tool so no
        /// tool stays attached to an area that is no longer active. With a null area the mode
        /// becomes None and the camera focus is left unchanged.
        /// </summary>
        private void OnActiveCustomizationAreaChanged(CharacterCustomizationUIArea _activeArea)
        {
            if (m_activeCustomizationArea != null)
            {
                m_activeCustomizationArea.SetVisualState(true);
            }

            m_activeCustomizationArea = _activeArea;
            
            m_eActiveCustomizationMode = m_activeCustomizationArea != null
                ? m_activeCustomizationArea.eCustomizationMode
                : CharacterCustomizationMode.None;

            m_rtEditingToolAnchor = m_activeCustomizationArea?.RectTransform;

            // Move Camera
            if (m_activeCustomizationArea != null)
            {
                m_characterCreator.SetBodyAreaFocus(eGetBodyAreaForCustomizationMode(m_eActiveCustomizationMode));   
            }

            SetActiveEditingTool(EditingTool.None);
        }

        /// <summary>
        /// None, BodyBase and BodyStyle focus the body; HeadBase and HeadStyle focus the head. Any
        /// other value throws.
        /// </summary>
        private BodyArea eGetBodyAreaForCustomizationMode(CharacterCustomizationMode _eCustomizationMode)
        {
            switch (_eCustomizationMode)
            {
                case CharacterCustomizationMode.None:
                    return BodyArea.Body;
                case CharacterCustomizationMode.BodyBase:
                    return BodyArea.Body;
                case CharacterCustomizationMode.BodyStyle:
                    return BodyArea.Body;
                case CharacterCustomizationMode.HeadBase:
                    return BodyArea.Head;
                case CharacterCustomizationMode.HeadStyle:
                    return BodyArea.Head;
                default:
                    throw new ArgumentOutOfRangeException(nameof(_eCustomizationMode));
            }
        }
        
        // Customization Categories //
        
        // Body Genetics
        public void RandomizeBodyBase()
        {
            m_characterCreator.RandomizeBodyBase();
        }

        /// <summary>
        /// Every grid category follows the same pattern. The active category is set first because
        /// LoadCustomizationItemList compares it with the last category to decide on page memory.
        /// Then the category's items are loaded with their grid shape, the variant currently
        /// equipped, and the method itself as _showItemDataListAction.
        /// </summary>
        public void ShowBodyArchetypes()
        {
            m_eActiveBodyBaseCategory = BodyBaseCategory.BodyArchetype;

            ICharacterCustomizationGridItem[] arBodyTypes = m_customizationItems.arBodyTypes;
            
            LoadCustomizationItemList(arBodyTypes, m_v2IBodyArchetypeGridShape, m_characterCreator.CharacterConfiguration.BodyTypeData, ShowBodyArchetypes);
        }

        public void ShowIdlePoses()
        {
            m_eActiveBodyBaseCategory = BodyBaseCategory.IdlePose;

            ICharacterCustomizationGridItem[] arIdlePoses = m_customizationItems.arIdlePoses;

            LoadCustomizationItemList(arIdlePoses, m_v2IIdlePosesGridShape,
                m_characterCreator.CharacterConfiguration.IdlePose, ShowIdlePoses);
        }
        
        /// <summary>
        /// Loads the stored slider values without firing OnSkinColorSliderValueChanged, so opening
        /// the tool does not itself edit the character.
        /// </summary>
        public void ShowSkinColorPicker()
        {
            m_eActiveBodyBaseCategory = BodyBaseCategory.SkinColor;
            m_skinColorSlider.SetValuesNoNotify(m_characterCreator.CharacterConfiguration.m_v2SkinColorSliderValues);
            SetActiveEditingTool(EditingTool.TextureColorPicker);
        }

        public void ShowBodyShapeSlider()
        {
            // The category set here is what OnSizeSliderValueChanged reads to decide whether
            // slider moves resize the body or the head.
            m_eActiveBodyBaseCategory = BodyBaseCategory.BodyShape;
            m_sizeSlider.SetValuesNoNotify(m_characterCreator.CharacterConfiguration.m_v2RelativeBodySize);
            SetActiveEditingTool(EditingTool.Slider2D);
        }
        
        public void ShowHeadShapeSlider()
        {
            // Uses the same slider as body shape, preset from the stored relative head size
            // without notification.
            m_eActiveBodyBaseCategory = BodyBaseCategory.HeadShape;
            m_sizeSlider.SetValuesNoNotify(m_characterCreator.CharacterConfiguration.m_v2RelativeHeadSize);
            SetActiveEditingTool(EditingTool.Slider2D);
        }
        
        private void OnBodySliderValueChanged(float _fValueX, float _fValueY)
        {
            m_characterCreator.SetRelativeBodySize(_fValueX, _fValueY);
        }
        
        private void OnSkinColorSliderValueChanged(float _fValueX, float _fValueY)
        {
            m_characterCreator.SetSkinColorValues(_fValueX, _fValueY);
        }

        private void OnHeadSliderValueChanged(float _fValueX, float _fValueY)
        {
            m_characterCreator.SetRelativeHeadSize(_fValueX, _fValueY);
        }
        
        /// <summary>
        /// Records which category the grid now shows, so a later TryResetLastBodyBaseGridPage can
        /// tell whether the saved page belongs to it.
        /// </summary>
        private void UpdateLastBodyBaseCategory()
        {
            m_eLastBodyBaseCategoryInGrid = m_eActiveBodyBaseCategory;
        }
        
        
        // Head Genetics
        public void RandomizeHeadBase()
        {
            m_characterCreator.RandomizeHeadBase();
        }
        
        public void ShowFaceArchetypes()
        {
            m_eActiveHeadBaseCategory = HeadBaseCategory.FaceArchetype;
            
            ICharacterCustomizationGridItem[] arFaces = m_customizationItems.arFaces;
            
            LoadCustomizationItemList(arFaces, m_v2IFaceArchetypeGridShape, m_characterCreator.CharacterConfiguration.Face, ShowFaceArchetypes);
        }

        public void ShowRestingFaces()
        {
            m_eActiveHeadBaseCategory = HeadBaseCategory.RestingFace;

            // Resting faces come from the chosen face, not from the shared item container. With no
            // face, or a face without resting faces, the array is null or empty and no grid opens.
            // The typed array is accepted as ICharacterCustomizationGridItem[] through array
            // covariance.
            FacialExpressionCustomizationItemVariant_SO[] arRestingFaces = m_characterCreator.CharacterConfiguration.Face?.arRestingFaces;

            LoadCustomizationItemList(arRestingFaces, m_v2IRestingFaceGridShape,
                m_characterCreator.CharacterConfiguration.RestingFace, ShowRestingFaces);
        }

        public void ShowFaceDetails()
        {
            m_eActiveHeadBaseCategory = HeadBaseCategory.FaceDetail;
            
            ICharacterCustomizationGridItem[] arFaceDetails = m_customizationItems.arFaceDetails;

            LoadCustomizationItemList(arFaceDetails, m_v2IFaceDetailsGridShape, m_characterCreator.CharacterConfiguration.FaceDetails, ShowFaceDetails);
        }
        
        public void ShowEyebrowTypes()
        {
            m_eActiveHeadBaseCategory = HeadBaseCategory.Eyebrow;
            
            ICharacterCustomizationGridItem[] arEyebrowTypes = m_customizationItems.arEyebrows;

            LoadCustomizationItemList(arEyebrowTypes, m_v2IEyebrowTypeGridShape,
                m_characterCreator.CharacterConfiguration.Eyebrows, ShowEyebrowTypes);
        }

        public void ShowEyeColorPicker()
        {
            m_eActiveHeadBaseCategory = HeadBaseCategory.EyeColor;
            // Loads both eye colors into the picker without notification before showing it.
            m_dualColorPicker.SetValuesNoNotify(m_characterCreator.CharacterConfiguration.m_eyeColor1, m_characterCreator.CharacterConfiguration.m_eyeColor2);
            SetActiveEditingTool(EditingTool.EyeColorPicker);
        }

        /// <summary>
        /// Linked mode applies the one picked color to both eyes in a single call. Color1 and
        /// Color2 leave the other eye unchanged, and any other mode is ignored.
        /// </summary>
        private void OnEyeColorChanged(Color _color, DualColorPicker.EditingMode _eEditingMode)
        {
            switch (_eEditingMode)
            {
                case DualColorPicker.EditingMode.Color1:
                    m_characterCreator.SetEyeColor1(_color);
                    break;
                case DualColorPicker.EditingMode.Color2:
                    m_characterCreator.SetEyeColor2(_color);
                    break;
                case DualColorPicker.EditingMode.Linked:
                    m_characterCreator.SetEyeColors(_color, _color);
                    break;
            }
        }
        
        private void UpdateLastHeadBaseCategory()
        {
            m_eLastHeadBaseCategoryInGrid = m_eActiveHeadBaseCategory;
        }
        
        
        // Body Style
        public void RandomizeBodyStyle()
        {
            m_characterCreator.RandomizeBodyStyle();
        }
        
        public void ShowTorsoClothing()
        {
            m_eActiveBodyStyleCategory = BodyStyleCategory.TorsoClothing;
            ICharacterCustomizationGridItem[] arTorsoClothing = m_customizationItems.arTorsoClothing;

            LoadCustomizationItemList(arTorsoClothing, m_v2ITorsoClothingGridShape,
                m_characterCreator.CharacterConfiguration.TorsoClothing, ShowTorsoClothing);
        }

        public void ShowWristAccessories()
        {
            m_eActiveBodyStyleCategory = BodyStyleCategory.WristAccessory;
            ICharacterCustomizationGridItem[] arWristAccessories = m_customizationItems.arWristAccessories;
            
            LoadCustomizationItemList(arWristAccessories, m_v2IWristAccessoryGridShape, m_characterCreator.CharacterConfiguration.WristAccessory, ShowWristAccessories);
        }

        public void ShowLegClothing()
        {
            m_eActiveBodyStyleCategory = BodyStyleCategory.LegClothing;
            ICharacterCustomizationGridItem[] arLegClothing = m_customizationItems.arLegClothing;

            LoadCustomizationItemList(arLegClothing, m_v2ILegClothingGridShape,
                m_characterCreator.CharacterConfiguration.LegClothing, ShowLegClothing);
        }

        public void ShowFootClothing()
        {
            m_eActiveBodyStyleCategory = BodyStyleCategory.FootClothing;
            ICharacterCustomizationGridItem[] arFootClothing = m_customizationItems.arFootClothing;

            LoadCustomizationItemList(arFootClothing, m_v2IFootClothingGridShape,
                m_characterCreator.CharacterConfiguration.FootClothing, ShowFootClothing);
        }

        public void ShowNeckAccessories()
        {
            m_eActiveBodyStyleCategory = BodyStyleCategory.NeckAccessory;
            ICharacterCustomizationGridItem[] arNeckAccessories = m_customizationItems.arNeckAccessories;

            LoadCustomizationItemList(arNeckAccessories, m_v2INeckAccessoryGridShape, m_characterCreator.CharacterConfiguration.NeckAccessory, ShowNeckAccessories);
        }
        
        private void UpdateLastBodyStyleCategory()
        {
            m_eLastBodyStyleCategoryInGrid = m_eActiveBodyStyleCategory;
        }
        
        
        // Head Style
        public void RandomizeHeadStyle()
        {
            m_characterCreator.RandomizeHeadStyle();
        }
        
        public void ShowHairstyles()
        {
            m_eActiveHeadStyleCategory = HeadStyleCategory.Hairstyle;
            ICharacterCustomizationGridItem[] arHairstyles = m_customizationItems.arHairstyles;
            LoadCustomizationItemList(arHairstyles, m_v2IHairstyleGridShape, m_characterCreator.CharacterConfiguration.Hairstyle, ShowHairstyles);
        }

        /// <summary>
        /// Loads the base and second hair colors into the shared picker without notification. The
        /// category set here lets picker changes reach OnHairColorChanged.
        /// </summary>
        public void ShowHairColorPicker()
        {
            m_eActiveHeadStyleCategory = HeadStyleCategory.HairColor;
            m_dualColorPicker.SetValuesNoNotify(m_characterCreator.CharacterConfiguration.m_baseHairColor, m_characterCreator.CharacterConfiguration.m_secondHairColor);
            SetActiveEditingTool(EditingTool.HairColorPicker);
        }
        
        public void ShowFaceAccessories()
        {
            m_eActiveHeadStyleCategory = HeadStyleCategory.FaceAccessory;
            ICharacterCustomizationGridItem[] arFaceAccessories = m_customizationItems.arFaceAccessories;

            LoadCustomizationItemList(arFaceAccessories, m_v2IFaceAccessoryGridShape,
                m_characterCreator.CharacterConfiguration.FaceAccessory, ShowFaceAccessories);
        }

        public void ShowGlasses()
        {
            m_eActiveHeadStyleCategory = HeadStyleCategory.Glasses;
            ICharacterCustomizationGridItem[] arGlasses = m_customizationItems.arGlasses;

            LoadCustomizationItemList(arGlasses, m_v2IGlassesGridShape, m_characterCreator.CharacterConfiguration.Glasses, ShowGlasses);
        }

        public void ShowMakeup()
        {
            m_eActiveHeadStyleCategory = HeadStyleCategory.Makeup;
            ICharacterCustomizationGridItem[] arMakeup = m_customizationItems.arMakeup;
            LoadCustomizationItemList(arMakeup, m_v2IMakeupGridShape, m_characterCreator.CharacterConfiguration.Makeup, ShowMakeup);
            UpdateLastHeadStyleCategory();
        }

        /// <summary>
        /// Color1 sets the base hair color and Color2 the second color. Linked sets both to the
        /// same color in one call. Any other mode is ignored.
        /// </summary>
        private void OnHairColorChanged(Color _color, DualColorPicker.EditingMode _eEditingMode)
        {
            switch (_eEditingMode)
            {
                case DualColorPicker.EditingMode.Color1:
                    m_characterCreator.SetBaseHairColor(_color);
                    break;
                case DualColorPicker.EditingMode.Color2:
                    m_characterCreator.SetSecondHairColor(_color);
                    break;
                case DualColorPicker.EditingMode.Linked:
                    m_characterCreator.SetBaseAndSecondHairColor(_color, _color);
                    break;
            }
        }
        
        private void UpdateLastHeadStyleCategory()
        {
            m_eLastHeadStyleCategoryInGrid = m_eActiveHeadStyleCategory;
        }

        // Grid and Misc
        private bool LoadCustomizationItemList(ICharacterCustomizationGridItem[] _arItems,
            Vector2Int _v2IGridShape, CharacterCustomizationItemVariant_SO _equippedItemVariantSO, Action _showItemDataListAction)
        {
            // A null or empty list returns false before any grid state changes, so the previous
            // tool stays as it was. The caller has already changed the active category by then.
            if (_arItems == null || _arItems.Length == 0)
            {
                return false;
            }

            // Must run before UpdateLastCustomizationCategoryInGrid overwrites the recorded
            // category, because it compares the new category with the old one. iGetLastGridPage
            // then supplies either the remembered page or 0.
            TryResetLastGridPage();

            // Along with the items, the grid receives the creator's context and the body type of
            // the current configuration.
            m_clothingItemGrid.LoadItems(_arItems, _v2IGridShape, _equippedItemVariantSO, m_characterCreator.eContext,
                m_characterCreator.CharacterConfiguration.BodyTypeData.eBodyType, _showItemDataListAction, iGetLastGridPage());
            
            UpdateLastCustomizationCategoryInGrid();

            // Opens the grid, which does nothing if it is already the active tool, and then asks
            // it to update its active toggle for the newly loaded items.
            SetActiveEditingTool(EditingTool.ItemGrid);
            m_clothingItemGrid.TryUpdateActiveToggle();

            return true;
        }

        /// <summary>
        /// Example in HeadStyle mode: hairstyles loaded and paged to 2 record Hairstyle and page 2.
        /// Reopening hairstyles keeps page 2, while opening glasses finds Glasses differs from
        /// Hairstyle and sets the page to 0. In mode None nothing is reset.
        /// </summary>
        private void TryResetLastGridPage()
        {
            switch (m_eActiveCustomizationMode)
            {
                case CharacterCustomizationMode.BodyBase:
                    TryResetLastBodyBaseGridPage();
                    break;
                case CharacterCustomizationMode.BodyStyle:
                    TryResetLastBodyStyleGridPage();
                    break;
                case CharacterCustomizationMode.HeadBase:
                    TryResetLastHeadBaseGridPage();
                    break;
                case CharacterCustomizationMode.HeadStyle:
                    TryResetLastHeadStyleGridPage();
                    break;
            }
        }

        private void TryResetLastHeadStyleGridPage()
        {
            if (m_eActiveHeadStyleCategory != m_eLastHeadStyleCategoryInGrid)
            {
                m_iLastHeadStyleGridPage = 0;
            }
        }

        private void TryResetLastHeadBaseGridPage()
        {
            if (m_eActiveHeadBaseCategory != m_eLastHeadBaseCategoryInGrid)
            {
                m_iLastHeadBaseGridPage = 0;
            }
        }

        private void TryResetLastBodyBaseGridPage()
        {
            if (m_eActiveBodyBaseCategory != m_eLastBodyBaseCategoryInGrid)
            {
                m_iLastBodyBaseGridPage = 0;
            }
        }

        private void TryResetLastBodyStyleGridPage()
        {
            if (m_eActiveBodyStyleCategory != m_eLastBodyStyleCategoryInGrid)
            {
                m_iLastBodyStyleGridPage = 0;
            }
        }

        /// <summary>
        /// Throws in mode None, so LoadCustomizationItemList may only be reached while a
        /// customization area is active.
        /// </summary>
        private int iGetLastGridPage()
        {
            switch (m_eActiveCustomizationMode)
            {
                case CharacterCustomizationMode.BodyBase:
                    return m_iLastBodyBaseGridPage;
                case CharacterCustomizationMode.BodyStyle:
                    return m_iLastBodyStyleGridPage;
                case CharacterCustomizationMode.HeadBase:
                    return m_iLastHeadBaseGridPage;
                case CharacterCustomizationMode.HeadStyle:
                    return m_iLastHeadStyleGridPage;
            }

            throw new ArgumentOutOfRangeException(nameof(m_eActiveCustomizationMode));
        }

        /// <summary>
        /// Runs after LoadItems, so the page check in TryResetLastGridPage sees the category from
        /// before this load.
        /// </summary>
        private void UpdateLastCustomizationCategoryInGrid()
        {
            switch (m_eActiveCustomizationMode)
            {
                case CharacterCustomizationMode.BodyBase:
                    UpdateLastBodyBaseCategory();
                    break;
                case CharacterCustomizationMode.BodyStyle:
                    UpdateLastBodyStyleCategory();
                    break;
                case CharacterCustomizationMode.HeadBase:
                    UpdateLastHeadBaseCategory();
                    break;
                case CharacterCustomizationMode.HeadStyle:
                    UpdateLastHeadStyleCategory();
                    break;
            }
        }

        /// <summary>
        /// Pages turned inside an open variant list are not remembered, so the stored page refers
        /// to the category's main item list. In mode None the page is discarded.
        /// </summary>
        private void OnItemGridPageChanged(int _iPage, bool _bVariantOpen)
        {
            if (_bVariantOpen)
            {
                return;
            }
            
            switch (m_eActiveCustomizationMode)
            {
                case CharacterCustomizationMode.BodyBase:
                    m_iLastBodyBaseGridPage = _iPage;
                    break;
                case CharacterCustomizationMode.BodyStyle:
                    m_iLastBodyStyleGridPage = _iPage;
                    break;
                case CharacterCustomizationMode.HeadBase:
                    m_iLastHeadBaseGridPage = _iPage;
                    break;
                case CharacterCustomizationMode.HeadStyle:
                    m_iLastHeadStyleGridPage = _iPage;
                    break;
            }
        }

        /// <summary>
        /// Body selections go to the creator together with their category. Head selections are
        /// split per category below, since each needs its own setter and cast. Mode None ignores
        /// the selection.
        /// </summary>
        private void OnItemVariantSelected(CharacterCustomizationItemVariant_SO _itemVariantSO)
        {
            switch (m_eActiveCustomizationMode)
            {
                case CharacterCustomizationMode.BodyBase:
                    m_characterCreator.SetBodyBaseCustomizationItem(_itemVariantSO, m_eActiveBodyBaseCategory);
                    break;
                case CharacterCustomizationMode.BodyStyle:
                    m_characterCreator.SetBodyStyleCustomizationItem(_itemVariantSO, m_eActiveBodyStyleCategory);
                    break;
                case CharacterCustomizationMode.HeadBase:
                    SetHeadBaseCustomizationItem(m_eActiveHeadBaseCategory, _itemVariantSO);
                    break;
                case CharacterCustomizationMode.HeadStyle:
                    SetHeadStyleCustomizationItem(m_eActiveHeadStyleCategory, _itemVariantSO);
                    break;
            }
        }

        /// <summary>
        /// The explicit casts rely on the grid returning variants whose type matches the active
        /// category. Categories without a case here, such as EyeColor, ignore the selection.
        /// </summary>
        private void SetHeadBaseCustomizationItem(HeadBaseCategory _eCategory,
            CharacterCustomizationItemVariant_SO _itemVariantSO)
        {
            switch (_eCategory)
            {
                case HeadBaseCategory.FaceArchetype: 
                    m_characterCreator.SetFace((FaceCustomizationItemData)_itemVariantSO);
                    break;
                case HeadBaseCategory.RestingFace: 
                    m_characterCreator.SetRestingFace((FacialExpressionCustomizationItemVariant_SO)_itemVariantSO);
                    break;
                case HeadBaseCategory.FaceDetail: 
                    m_characterCreator.SetFaceDetails((TextureArrayCustomizationItemVariant_SO)_itemVariantSO);
                    break;
                case HeadBaseCategory.Eyebrow: 
                    m_characterCreator.SetEyebrows((TextureArrayCustomizationItemVariant_SO)_itemVariantSO);
                    break;
            }
        }

        /// <summary>
        /// Same scheme as the head base setter. HairColor has no case, because hair color arrives
        /// through the picker rather than the grid.
        /// </summary>
        private void SetHeadStyleCustomizationItem(HeadStyleCategory _eCategory,
            CharacterCustomizationItemVariant_SO _itemVariantSO)
        {
            switch (_eCategory)
            {
                case HeadStyleCategory.Hairstyle: 
                    m_characterCreator.SetHairstyle((HairstyleCustomizationItemData)_itemVariantSO);
                    break;
                case HeadStyleCategory.FaceAccessory: 
                    m_characterCreator.SetFaceAccessory((FaceAccessoryCustomizationItemVariant_SO)_itemVariantSO);
                    break;
                case HeadStyleCategory.Glasses: 
                    m_characterCreator.SetGlasses((GlassesCustomizationItemVariant_SO)_itemVariantSO);
                    break;
                case HeadStyleCategory.Makeup: 
                    m_characterCreator.SetMakeup((TextureArrayCustomizationItemVariant_SO)_itemVariantSO);
                    break;
            }
        }

        /// <summary>
        /// Runs the four section randomizers one after another, base sections before style
        /// sections.
        /// </summary>
        public void RandomizeConfiguration()
        {
            RandomizeBodyBase(); 
            RandomizeHeadBase();
            RandomizeBodyStyle();
            RandomizeHeadStyle();
        }

        /// <summary>
        /// Going back reverts and finishes through the creator instead of saving, then plays the
        /// shared back sound.
        /// </summary>
        public override void MenuBack()
        {
            m_characterCreator.RevertChangesAndFinish();
            UIManager.PlayMenuBackSFX();
        }

        /// <summary>
        /// Finishes only after the save has reported back. A local handler subscribes to the static
        /// OnConfigurationSaved event, removes itself on its first call, and then finishes with
        /// mode Saved. It is subscribed before SaveToLibrary is called so that a save which reports
        /// immediately is still caught.
        /// </summary>
        public void SaveToLibrary()
        {
            void OnCharacterConfigurationSaved(CharacterCustomizationSaveData _configuration)
            {
                CharacterCreator.OnConfigurationSaved -= OnCharacterConfigurationSaved;
                
                m_characterCreator.FinishCharacterCreation(FinishCustomizationMode.Saved);
            }
            
            CharacterCreator.OnConfigurationSaved += OnCharacterConfigurationSaved;
            
            m_characterCreator.SaveToLibrary();
        }

        /// <summary>
        /// Same one-shot save handler as SaveToLibrary, but it finishes with mode Locked.
        /// </summary>
        public void Finish()
        {
            void OnCharacterConfigurationSaved(CharacterCustomizationSaveData _configuration)
            {
                CharacterCreator.OnConfigurationSaved -= OnCharacterConfigurationSaved;
                
                m_characterCreator.FinishCharacterCreation(FinishCustomizationMode.Locked);
            }
            
            CharacterCreator.OnConfigurationSaved += OnCharacterConfigurationSaved;
            
            m_characterCreator.SaveToLibrary();
        }
        
        /// <summary>
        /// Switches every player to the file-browser controller rule set, then saves. In the
        /// completion callback it pops that rule set again and exports the current configuration
        /// under its character name. The push and the pop must stay paired.
        /// </summary>
        public void ExportConfiguration()
        {
            MonoBehaviourSingleton<RewiredControllerManager>.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Save_Filebrowser);
            
            m_characterCreator.SaveToLibrary(() =>
            {
                MonoBehaviourSingleton<RewiredControllerManager>.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Save_Filebrowser); 
                MonoBehaviourSingleton<SaveLoadManager>.Instance.bExportCharacter(m_characterCreator.CharacterConfiguration, m_characterCreator.CharacterConfiguration.m_strCharacterName);
            });
        }

        public void ImportConfiguration()
        {
            CharacterCustomizationSaveData configuration =
                MonoBehaviourSingleton<SaveLoadManager>.Instance.ImportCharacter<CharacterCustomizationSaveData>();

            // A null import result leaves the current configuration unchanged.
            if (configuration == null)
            {
                return;
            }

            // The loaded configuration replaces the current one through the creator.
            m_characterCreator.LoadConfiguration(configuration);
        }
    }
}
