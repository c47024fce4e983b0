/*
 * Builds a character-creation scene in code under inactive roots and fills each component's
 * serialized fields by reflection. It then wakes the roots, so every Awake runs on fields that are
 * already set. Run takes one text command per line and turns it into one of: pointer events on
 * objects found by name, Rewired button states on the first player, slider drags, colour picks or
 * typed text. After the command it advances one frame. Show prints the visible part of the screen
 * and picker hierarchies together with the creator's configuration, camera focus and character
 * rotation. Commands depend on the objects the constructor built and on the last hovered object,
 * so they only work between construction and Unload.
 */
using ColorPickerUtil;
using ELLEDEX.Audio;
using ELLEDEX.CharacterCreation;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Core.Tooltips;
using ELLEDEX.UI.Ingame.CharacterCreation;
using Rewired;
using RewiredConsts;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Example
{
    /// <summary>
    /// The engine's part: builds the character-creation scene and its item assets as loading them
    /// would, runs frames and delivers the user's input, one command a line.
    /// </summary>
    public class Scene
    {
        #region Fields & Properties

        /// <summary>
        /// Items whose assets get an icon key for each body type in Asset; every other item gets
        /// references built from null and shows its name instead.
        /// </summary>
        private static readonly string[] s_arItemsWithIcon = { "BodyTypeA", "BodyTypeB", "Shirt", "Bob" };
        /// <summary>
        /// Handed to every item created without its own context list, so such items are offered
        /// both to the player and in locked editing.
        /// </summary>
        private static readonly CharacterCustomizationContext[] s_arAllContexts = { CharacterCustomizationContext.Player, CharacterCustomizationContext.Locked_Editing };

        /// <summary>
        /// The three roots are woken in the constructor and put back to sleep in Unload; the camera
        /// and body anchor are kept so Show can tell where the camera stands.
        /// </summary>
        private readonly GameObject m_goManagers, m_goScreen, m_goTexturePicker, m_goCamera, m_goBodyAnchor;
        /// <summary>
        /// The object that last got pointer enter from a hover command; the next hover sends it
        /// pointer exit first. Null until the first hover.
        /// </summary>
        private GameObject m_goHovered = null;

        public CharacterCreator Creator { get; }
        public CharacterCreationUI Screen { get; }
        public TextureColorPicker TexturePicker { get; }
        public GameObject Character { get; }
        /// <summary>
        /// Rewired's first player, whose button states the press, hold and release commands set.
        /// </summary>
        public Player Player => ReInput.players.GetPlayer(0);

        #endregion Fields & Properties

        #region Scene Building

        public Scene()
        {
            // Everything is built under inactive roots with its fields set, then woken, as a scene loads.
            this.m_goManagers = Root("Managers");
            // EventSystem.current, which the type command reads for the selected input field,
            // comes from this component.
            Add<EventSystem>("EventSystem", this.m_goManagers);
            UIManager uiManager = Add<UIManager>("UIManager", this.m_goManagers);
            // The menu-back and page-switch sounds are clip assets made by Sound, each holding a
            // clip that carries only its name.
            Set(uiManager, "m_sfxMenuBack", Sound("MenuBack"));
            Set(uiManager, "m_sfxSwitchPage", Sound("SwitchPage"));
            UIAudio uiAudio = Add<UIAudio>("UIAudio", this.m_goManagers);
            // UIAudio gets an AudioSource on its own object to play through.
            Set(uiAudio, "m_audioSource", uiAudio.gameObject.AddComponent<AudioSource>());
            Add<RewiredControllerManager>("RewiredControllerManager", this.m_goManagers);
            // SaveToLibrary reaches this manager through its singleton instance to write a validly
            // named character to the library.
            Add<SaveLoadManager>("SaveLoadManager", this.m_goManagers);

            this.Character = Go("Character", this.m_goManagers);
            this.m_goCamera = Go("Camera", this.m_goManagers);
            this.m_goBodyAnchor = Go("BodyAnchor", this.m_goManagers);
            // Body anchor at (0, 1, -3) and head anchor at (0, 1.6, -1); SetBodyAreaFocus moves
            // the camera onto one of them, and Show compares the camera with the body anchor to
            // print Body or Head.
            this.m_goBodyAnchor.transform.position = new Vector3(0, 1, -3);
            // The camera starts on the body, as the scene was saved.
            this.m_goCamera.transform.position = this.m_goBodyAnchor.transform.position;
            GameObject goHeadAnchor = Go("HeadAnchor", this.m_goManagers);
            goHeadAnchor.transform.position = new Vector3(0, 1.6f, -1);

            // The creator's references: the item catalogue it randomizes from, the character, the
            // camera and the two anchors that camera focus switches between.
            this.Creator = Add<CharacterCreator>("CharacterCreator", this.m_goManagers);
            Set(this.Creator, "m_customizationItems", ItemCatalogue());
            Set(this.Creator, "m_goCustomizableCharacter", this.Character);
            Set(this.Creator, "m_trCamera", this.m_goCamera.transform);
            Set(this.Creator, "m_trBodyCameraAnchor", this.m_goBodyAnchor.transform);
            Set(this.Creator, "m_trHeadCameraAnchor", goHeadAnchor.transform);

            this.m_goScreen = Root("CharacterCreationUI");
            this.m_goScreen.AddComponent<CanvasGroup>();
            this.Screen = this.m_goScreen.AddComponent<CharacterCreationUI>();
            // BuildScreen fills the screen's fields while its root is still inactive, so the
            // screen's Awake finds them set.
            this.BuildScreen();

            this.m_goTexturePicker = Root("TextureColorPicker");
            this.TexturePicker = this.BuildTexturePicker();

            // The managers wake first, so their Awake has run before the screen's; the picker
            // wakes last.
            this.m_goManagers.SetActive(true);
            this.m_goScreen.SetActive(true);
            this.m_goTexturePicker.SetActive(true);
            // The picker hides itself in Awake; here it stands open on its own.
            this.m_goTexturePicker.SetActive(true);
            // One frame runs before the constructor returns, so the first command meets a scene
            // that has already had an update.
            Time.RunFrame();
        }

        private void BuildScreen()
        {
            Transform trScreen = this.m_goScreen.transform;
            CharacterCreationUI screen = this.Screen;

            // The close-editing, edit-name and page-switch entries are Rewired action ids; press,
            // hold and release look up the same constants by name in iAction.
            Set(screen, "m_characterCreator", this.Creator);
            Set(screen, "m_backgroundSelectable", Add<Selectable>("Background", this.m_goScreen));
            Set(screen, "m_characterRotationHandler", Add<UiTransformRotationHandler>("CharacterRotation", this.m_goScreen));
            Set(screen, "m_iCloseEditingToolAction", Actions.UICloseEditingTool);
            Set(screen, "m_iEditNameAction", Actions.UIEditName);
            Set(screen, "m_iChangeGridPageLeftAction", Actions.UISwitchPageLeft);
            Set(screen, "m_iChangeGridPageRightAction", Actions.UISwitchPageRight);

            // The name field, with its placeholder, text and the invalid-name feedback.
            TMP_InputField nameInputField = Add<TMP_InputField>("NameInput", this.m_goScreen);
            // At this point Placeholder is the only TMP text under the field, so the lookup below
            // returns it; the Text child is added afterwards.
            Add<TextMeshProUGUI>("Placeholder", nameInputField.gameObject).text = "Enter a name";
            nameInputField.placeholder = nameInputField.GetComponentInChildren<TextMeshProUGUI>(true);
            nameInputField.textComponent = Add<TextMeshProUGUI>("Text", nameInputField.gameObject);
            nameInputField.characterLimit = 20;
            Set(screen, "m_nameInputField", nameInputField);
            Set(screen, "m_animInvalidName", nameInputField.gameObject.AddComponent<Animation>());
            Set(screen, "m_sfxInvalidName", Sound("InvalidName"));
            CustomLocalizedString keyboardDescription = new CustomLocalizedString();
            Set(keyboardDescription, "m_strText", "Name your character");
            Set(screen, "m_onScreenKeyboardDescription", keyboardDescription);

            // Each button is named after the screen's public method that it calls.
            GameObject goMenu = Go("Menu", this.m_goScreen);
            Set(screen, "m_goMenuButtonSpacingLeft", Go("MenuButtonSpacingLeft", goMenu));
            // Save and finish are UIButtons and are stored on the screen; export is stored as its
            // GameObject.
            Set(screen, "m_saveButton", this.MenuButton<UIButton>("SaveToLibrary", goMenu));
            Set(screen, "m_finishButton", this.MenuButton<UIButton>("Finish", goMenu));
            Set(screen, "m_goExportBtn", this.MenuButton<Button>("ExportConfiguration", goMenu).gameObject);
            // Import, back and randomize call the screen but are kept in none of its fields.
            foreach (string strMethod in new[] { "ImportConfiguration", "MenuBack", "RandomizeConfiguration" })
                this.MenuButton<Button>(strMethod, goMenu);

            // Each area gets its mode's randomizer first, then five Show buttons; all of them sit
            // under the area's layout, so clicking one runs the screen method of the same name.
            this.Area(CharacterCustomizationMode.BodyBase, "RandomizeBodyBase", "ShowBodyArchetypes", "ShowIdlePoses", "ShowSkinColorPicker", "ShowBodyShapeSlider", "ShowHeadShapeSlider");
            this.Area(CharacterCustomizationMode.HeadBase, "RandomizeHeadBase", "ShowFaceArchetypes", "ShowRestingFaces", "ShowFaceDetails", "ShowEyebrowTypes", "ShowEyeColorPicker");
            this.Area(CharacterCustomizationMode.BodyStyle, "RandomizeBodyStyle", "ShowTorsoClothing", "ShowWristAccessories", "ShowLegClothing", "ShowFootClothing", "ShowNeckAccessories");
            this.Area(CharacterCustomizationMode.HeadStyle, "RandomizeHeadStyle", "ShowHairstyles", "ShowHairColorPicker", "ShowFaceAccessories", "ShowGlasses", "ShowMakeup");

            // The item grid: six items already in the scene, more made from the prefab when a
            // category's grid is larger.
            CharacterCustomizationItemGrid itemGrid = Add<CharacterCustomizationItemGrid>("ItemGrid", this.m_goScreen);
            GridLayoutGroup grid = Add<GridLayoutGroup>("Grid", itemGrid.gameObject);
            (grid.transform as RectTransform).sizeDelta = new Vector2(300, 200);
            // Prefabs is a root that is never woken, so the templates under it stay inactive as
            // prefabs do, and Find and Show never reach them because they only walk the screen and
            // the picker.
            GameObject goPrefabs = Root("Prefabs");
            Set(itemGrid, "m_grid", grid);
            Set(itemGrid, "p_gridItem", GridItem("GridItem", goPrefabs));
            // Six grid items, named GridItem_0 to GridItem_5; the torso list in ItemCatalogue has
            // eight entries, more than these six.
            Set(itemGrid, "m_arGridItems", Enumerable.Range(0, 6).Select(i => GridItem("GridItem_" + i, grid.gameObject)).ToArray());
            Set(itemGrid, "m_pageToggleGroup", Add<ToggleGroup>("PageToggles", itemGrid.gameObject));
            Set(itemGrid, "p_pageToggle", Add<Toggle>("PageToggle", goPrefabs));
            Set(itemGrid, "m_goBtnSwitchPageLeft", Go("SwitchPageLeft", itemGrid.gameObject));
            Set(itemGrid, "m_goBtnSwitchPageRight", Go("SwitchPageRight", itemGrid.gameObject));
            Set(screen, "m_clothingItemGrid", itemGrid);

            // Each box slider sits under a holder object; the screen is given the holder, while a
            // slide command names the BoxSlider child, as in slide SizeBoxSlider 0.5 0.5.
            GameObject goSizeSlider = Go("SizeSlider", this.m_goScreen);
            Add<BoxSlider>("SizeBoxSlider", goSizeSlider);
            Set(screen, "m_goSizeSlider", goSizeSlider);
            GameObject goSkinColorSlider = Go("SkinColorSlider", this.m_goScreen);
            Add<BoxSlider>("SkinColorBoxSlider", goSkinColorSlider);
            Set(screen, "m_goSkinColorSlider", goSkinColorSlider);

            // One ColorPicker with two swatches, a toggle for each, and link and unlink buttons; a
            // pick command sets that ColorPicker's colour directly.
            DualColorPicker dualColorPicker = Add<DualColorPicker>("DualColorPicker", this.m_goScreen);
            Set(dualColorPicker, "m_colorPicker", Add<ColorPicker>("ColorPicker", dualColorPicker.gameObject));
            Set(dualColorPicker, "m_imgColor1", Add<Image>("Color1", dualColorPicker.gameObject));
            Set(dualColorPicker, "m_imgColor2", Add<Image>("Color2", dualColorPicker.gameObject));
            Set(dualColorPicker, "m_color1Toggle", Add<Toggle>("Color1Toggle", dualColorPicker.gameObject));
            Set(dualColorPicker, "m_color2Toggle", Add<Toggle>("Color2Toggle", dualColorPicker.gameObject));
            Set(dualColorPicker, "m_unlinkButton", Add<Button>("Unlink", dualColorPicker.gameObject));
            Set(dualColorPicker, "m_linkButton", Add<Button>("Link", dualColorPicker.gameObject));
            Set(screen, "m_dualColorPicker", dualColorPicker);
        }

        /// <summary>
        /// Creates a button named after a public CharacterCreationUI method and wires its click to
        /// call that method on the screen with no arguments. The method is looked up once, when the
        /// button is made, so a click command on an object of that name runs it.
        /// </summary>
        private T MenuButton<T>(string _strMethod, GameObject _goParent) where T : Button, new()
        {
            T button = Add<T>(_strMethod, _goParent);
            MethodInfo method = typeof(CharacterCreationUI).GetMethod(_strMethod);
            button.onClick.AddListener(() => method.Invoke(this.Screen, null));
            return button;
        }

        /// <summary>
        /// A customization area: hovering its category selectable makes it active and shows its
        /// layout with the category buttons.
        /// </summary>
        private void Area(CharacterCustomizationMode _eMode, params string[] _arMethods)
        {
            // Objects are named after the mode: BodyBase gives BodyBaseArea, BodyBaseLayout,
            // BodyBaseRaycastBlocker and the category selectable BodyBase, the name a hover
            // command uses.
            CharacterCustomizationUIArea area = Add<CharacterCustomizationUIArea>(_eMode + "Area", this.m_goScreen);
            GameObject goLayout = Go(_eMode + "Layout", area.gameObject);
            Set(area, "m_rectTransform", area.transform);
            Set(area, "m_canvasGroupAll", area.gameObject.AddComponent<CanvasGroup>());
            Set(area, "m_canvasGroupLayout", goLayout.AddComponent<CanvasGroup>());
            Set(area, "m_eCustomizationMode", _eMode);
            Set(area, "m_goRaycastBlocker", Go(_eMode + "RaycastBlocker", area.gameObject));
            Set(area, "m_goLayout", goLayout);
            Set(area, "m_categorySelectable", Add<Selectable>(_eMode.ToString(), area.gameObject));
            foreach (string strMethod in _arMethods)
                this.MenuButton<Button>(strMethod, goLayout);
        }

        /// <summary>
        /// One builder makes both the prefab and the six scene items, so they share the same text,
        /// icon, highlight, selected mark, button and tooltip layout.
        /// </summary>
        private static CharacterCustomizationGridItem GridItem(string _strName, GameObject _goParent)
        {
            CharacterCustomizationGridItem gridItem = Add<CharacterCustomizationGridItem>(_strName, _goParent);
            GameObject goGridItem = gridItem.gameObject;
            Set(gridItem, "m_text", Add<TextMeshProUGUI>("Text", goGridItem));
            Set(gridItem, "m_imgIcon", Add<Image>("Icon", goGridItem));
            Set(gridItem, "m_goHighlight", Go("Highlight", goGridItem));
            Set(gridItem, "m_goSelected", Go("Selected", goGridItem));
            Set(gridItem, "m_button", goGridItem.AddComponent<Button>());
            Set(goGridItem.AddComponent<ButtonTooltipDisplay>(), "m_tooltipLabel", Add<TextMeshProUGUI>("Tooltip", goGridItem));
            return gridItem;
        }

        /// <summary>
        /// A 4x4 texture whose pixels run from black to red along x and to green along y.
        /// </summary>
        private TextureColorPicker BuildTexturePicker()
        {
            Texture2D texture = new Texture2D(4, 4) { name = "Gradient" };
            // x/3 and y/3 map 0..3 onto 0..1: pixel (0,0) is black, (3,0) red, (0,3) green and
            // (3,3) yellow.
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                    texture.SetPixel(x, y, new Color(x / 3f, y / 3f, 0));

            RawImage rawImage = Add<RawImage>("TextureImage", this.m_goTexturePicker);
            rawImage.texture = texture;
            TextureColorPicker picker = this.m_goTexturePicker.AddComponent<TextureColorPicker>();
            Set(picker, "m_boxSlider", Add<BoxSlider>("TextureSlider", this.m_goTexturePicker));
            Set(picker, "m_rawImage", rawImage);
            // Each colour the picker reports is printed, so it shows up in the command log.
            picker.OnValueChanged += _color => Console.WriteLine($"[texture picker] {_color}");
            return picker;
        }

        /// <summary>
        /// Two body types, torso clothing for two pages with a piece of three variants, a piece with
        /// one variant in the player's context, and an item only for locked editing; faces with their
        /// resting faces. A few items have icons, the others show their names.
        /// </summary>
        private static CharacterCustomizationItemContainer ItemCatalogue()
        {
            CharacterCustomizationContext eLocked = CharacterCustomizationContext.Locked_Editing;
            // BodyTypeA keeps the field's default body type; only BodyTypeB has its type set.
            BodyTypeCustomizationItemData bodyTypeA = Item<BodyTypeCustomizationItemData>("BodyTypeA");
            BodyTypeCustomizationItemData bodyTypeB = Item<BodyTypeCustomizationItemData>("BodyTypeB");
            Set(bodyTypeB, "m_eBodyType", BodyType.TypeB);
            FaceCustomizationItemData faceRound = Item<FaceCustomizationItemData>("FaceRound");
            // Resting faces belong to each face: FaceRound has two and FaceLong one, so
            // randomizing picks from the chosen face's own list.
            Set(faceRound, "m_arRestingFaces", Items<FacialExpressionCustomizationItemVariant_SO>("Smile", "Frown"));
            FaceCustomizationItemData faceLong = Item<FaceCustomizationItemData>("FaceLong");
            Set(faceLong, "m_arRestingFaces", Items<FacialExpressionCustomizationItemVariant_SO>("Calm"));

            CharacterCustomizationItemContainer container = ScriptableObject.CreateInstance<CharacterCustomizationItemContainer>();
            Set(container, "m_arBodyTypes", new CharacterCustomizationItem_SO[] { bodyTypeA, bodyTypeB });
            Set(container, "m_arIdlePoses", Items<CharacterCustomizationItemVariant_SO>("PoseRelaxed", "PoseProud"));
            Set(container, "m_arFaces", new CharacterCustomizationItem_SO[] { faceRound, faceLong });
            Set(container, "m_arFaceDetails", Items<TextureArrayCustomizationItemVariant_SO>("Freckles", "Scar"));
            Set(container, "m_arEyebrows", Items<TextureArrayCustomizationItemVariant_SO>("BrowsThin", "BrowsThick"));
            // Eight torso entries: five plain ones, Jacket with three variants, Coat whose
            // CoatGold is locked-only, and Uniform, which is locked-only as a whole. In the
            // player's context Uniform and CoatGold are left out.
            Set(container, "m_arTorsoClothing", Items<CharacterCustomizationItemVariant_SO>("Shirt", "Blouse", "Hoodie", "Vest", "Tunic").Concat(new CharacterCustomizationItem_SO[] {
                Piece("Jacket", Items<CharacterCustomizationItemVariant_SO>("JacketRed", "JacketBlue", "JacketGreen")),
                Piece("Coat", new[] { Item<CharacterCustomizationItemVariant_SO>("CoatGrey"), Item<CharacterCustomizationItemVariant_SO>("CoatGold", eLocked) }),
                Item<CharacterCustomizationItemVariant_SO>("Uniform", eLocked) }).ToArray());
            Set(container, "m_arWristAccessories", Items<CharacterCustomizationItemVariant_SO>("Watch", "Bracelet"));
            Set(container, "m_arLegClothing", Items<CharacterCustomizationItemVariant_SO>("Jeans", "Skirt"));
            Set(container, "m_arFootClothing", Items<CharacterCustomizationItemVariant_SO>("Boots", "Sneakers"));
            Set(container, "m_arNeckAccessories", Items<CharacterCustomizationItemVariant_SO>("Scarf", "Necklace"));
            Set(container, "m_arHairstyles", Items<HairstyleCustomizationItemData>("Bob", "Bun"));
            Set(container, "m_arFaceAccessories", Items<FaceAccessoryCustomizationItemVariant_SO>("Earrings", "NosePiercing"));
            Set(container, "m_arGlasses", Items<GlassesCustomizationItemVariant_SO>("RoundGlasses", "Sunglasses"));
            Set(container, "m_arMakeup", Items<TextureArrayCustomizationItemVariant_SO>("Lipstick", "Eyeliner"));
            return container;
        }

        private static T[] Items<T>(params string[] _arNames) where T : CharacterCustomizationItemVariant_SO, new()
        {
            // One item per name, each available in every context.
            return _arNames.Select(x => Item<T>(x)).ToArray();
        }

        /// <summary>
        /// With no contexts given, the item gets both contexts from s_arAllContexts; giving some
        /// restricts it to those, so Item("Uniform", eLocked) is available only in locked editing.
        /// </summary>
        private static T Item<T>(string _strName, params CharacterCustomizationContext[] _arOnlyContexts) where T : CharacterCustomizationItemVariant_SO, new()
        {
            T item = Asset<T>(_strName);
            Set(item, "m_arAvailableContexts", _arOnlyContexts.Length > 0 ? _arOnlyContexts : s_arAllContexts);
            return item;
        }

        private static CharacterCustomizationItemPiece_SO Piece(string _strName, CharacterCustomizationItemVariant_SO[] _arVariants)
        {
            // A piece is a grid entry holding variants; the creator's randomizer picks again among
            // them.
            CharacterCustomizationItemPiece_SO piece = Asset<CharacterCustomizationItemPiece_SO>(_strName);
            Set(piece, "m_arItemVariants", _arVariants);
            return piece;
        }

        /// <summary>
        /// An item asset: its display name is its name; an icon, where it has one, per body type.
        /// </summary>
        private static T Asset<T>(string _strName) where T : CharacterCustomizationItem_SO, new()
        {
            T item = ScriptableObject.CreateInstance<T>();
            item.name = _strName;
            Set(item, "m_strDisplayName", _strName);
            // One icon reference per BodyType value, in enum order. An item in s_arItemsWithIcon
            // gets the key name_type, such as Shirt_TypeB; any other item gets references built
            // from null.
            Set(item, "m_arIconRefs", Enum.GetValues<BodyType>().Select(x => new AssetReference(s_arItemsWithIcon.Contains(_strName) ? $"{_strName}_{x}" : null)).ToArray());
            return item;
        }

        private static AudioClipData Sound(string _strName)
        {
            // A clip asset wrapping a clip that carries only the given name.
            AudioClipData clipData = ScriptableObject.CreateInstance<AudioClipData>();
            Set(clipData, "m_clip", new AudioClip { name = _strName });
            return clipData;
        }

        private static GameObject Root(string _strName)
        {
            // A root starts inactive, so components added under it don't wake until it is set
            // active.
            GameObject goRoot = new GameObject(_strName);
            goRoot.SetActive(false);
            return goRoot;
        }

        private static GameObject Go(string _strName, GameObject _goParent)
        {
            // Children stay active themselves and wake together with their root.
            GameObject go = new GameObject(_strName);
            go.transform.SetParent(_goParent.transform);
            return go;
        }

        private static T Add<T>(string _strName, GameObject _goParent) where T : Component, new()
        {
            return Go(_strName, _goParent).AddComponent<T>();
        }

        /// <summary>
        /// Sets a serialized field, as scene loading does.
        /// </summary>
        private static void Set(object _target, string _strField, object _value)
        {
            Field(_target, _strField).SetValue(_target, _value);
        }

        private static FieldInfo Field(object _target, string _strField)
        {
            // Walks up the base types, because GetField on a derived type does not return private
            // fields declared in a base class.
            for (Type type = _target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(_strField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return field;
            }
        }

        /// <summary>
        /// Unloads the scene: its objects stop, as they would when destroyed.
        /// </summary>
        public void Unload()
        {
            // Screen and picker go down before the managers, the reverse of the waking order, so
            // the UI's OnDisable runs while the managers are still active.
            this.m_goScreen.SetActive(false);
            this.m_goTexturePicker.SetActive(false);
            this.m_goManagers.SetActive(false);
        }

        #endregion Scene Building

        #region Input

        /// <summary>
        /// Runs one command, then one frame. Says so when a command or name is unknown.
        /// </summary>
        public void Run(string _strLine)
        {
            // The first word is the command and strArgument is the rest of the line, trimmed.
            // start Locked_Editing gives the argument Locked_Editing, while drag CharacterRotation
            // 15 reads arWords[1] and arWords[2] instead.
            string[] arWords = _strLine.Split(' ');
            string strArgument = _strLine.Substring(arWords[0].Length).Trim();

            try
            {
                switch (arWords[0])
                {
                    case "start":
                        // Passes the creator's current configuration: null the first time, which
                        // starts a new randomized character, and after that the character being
                        // edited.
                        this.Creator.StartCharacterCreation(Enum.Parse<CharacterCustomizationContext>(strArgument), this.Creator.CharacterConfiguration);
                        break;
                    case "hover":
                        // Send skips a null object, so the first hover sends no exit.
                        this.Send<IPointerExitHandler>(this.m_goHovered, x => x.OnPointerExit(new PointerEventData()));
                        this.m_goHovered = this.Find(strArgument);
                        this.Send<IPointerEnterHandler>(this.m_goHovered, x => x.OnPointerEnter(new PointerEventData()));
                        break;
                    case "click":
                        this.Send<IPointerClickHandler>(this.Find(strArgument), x => x.OnPointerClick(new PointerEventData()));
                        break;
                    case "drag":
                        // Only the x delta is set, so drag CharacterRotation 15 delivers a
                        // horizontal delta of 15 and a vertical delta of 0.
                        this.Send<IDragHandler>(this.Find(arWords[1]), x => x.OnDrag(new PointerEventData { delta = new Vector2(fParse(arWords[2]), 0) }));
                        break;
                    // With nothing selected, or with a selection that has no input field, the
                    // command is reported like any other bad input.
                    case "type":
                        // Types into the selected field, then presses enter.
                        TMP_InputField inputField = EventSystem.current.currentSelectedGameObject?.GetComponent<TMP_InputField>()
                            ?? throw new ArgumentException("no input field is selected");
                        inputField.text = strArgument;
                        inputField.DeactivateInputField();
                        break;
                    case "press":
                        // The button is down for one frame, then up. The return skips the closing
                        // frame, so the release is first seen in the next command's frame.
                        this.Player.SetButton(iAction(strArgument), true);
                        Time.RunFrame();
                        this.Player.SetButton(iAction(strArgument), false);
                        return;
                    case "hold":
                    case "release":
                        // hold sets the button down and release sets it up; the state lasts across
                        // later frames until the other command is sent.
                        this.Player.SetButton(iAction(strArgument), arWords[0] == "hold");
                        break;
                    case "slide":
                        this.Find(arWords[1]).GetComponent<BoxSlider>().Drag(new Vector2(fParse(arWords[2]), fParse(arWords[3])));
                        break;
                    case "pick":
                        // The three values are red, green and blue, as in pick ColorPicker 1 0 0
                        // for red.
                        this.Find(arWords[1]).GetComponent<ColorPicker>().currentColor = new Color(fParse(arWords[2]), fParse(arWords[3]), fParse(arWords[4]));
                        break;
                    case "joystick":
                        // Any argument other than on means no joystick.
                        this.Player.controllers.joystickCount = strArgument == "on" ? 1 : 0;
                        break;
                    case "show":
                        this.Show();
                        break;
                    default:
                        throw new ArgumentException("unknown command: " + arWords[0]);
                }
            }
            catch (Exception exception) when (exception is ArgumentException || exception is FormatException || exception is IndexOutOfRangeException)
            {
                // Only input errors land here: unknown enum names, unparsable numbers, missing
                // words and unknown object or action names. They are printed, and the frame is
                // skipped; any other exception leaves Run.
                Console.WriteLine(exception.Message);
                return;
            }

            Time.RunFrame();
        }

        /// <summary>
        /// The invariant culture makes 0.5 parse the same whatever the machine's locale is.
        /// </summary>
        private static float fParse(string _strValue) => float.Parse(_strValue, CultureInfo.InvariantCulture);

        private static int iAction(string _strAction)
        {
            // Reads the public constant of that name from Actions, such as UICloseEditingTool, the
            // same value the screen was given as its close-editing action; an unknown name is
            // reported.
            return (int)(typeof(Actions).GetField(_strAction)?.GetValue(null) ?? throw new ArgumentException("unknown action: " + _strAction));
        }

        private void Send<T>(GameObject _go, Action<T> _deliver)
        {
            // Delivers the event to every component on the object that implements T; a null object
            // gets nothing.
            foreach (T handler in _go?.GetComponents<T>() ?? new T[0])
                _deliver(handler);
        }

        /// <summary>
        /// The active object of that name; NAME#2 is the third of several with one name.
        /// </summary>
        public GameObject Find(string _strName)
        {
            string[] arParts = _strName.Split('#');
            // A suffix that isn't a number throws FormatException, which Run reports.
            int iSkip = arParts.Length > 1 ? int.Parse(arParts[1]) : 0;
            // Depth first, each object before its children, through the screen and then the
            // picker. GridItem#1 skips the first active GridItem and returns the second.
            GameObject go = new[] { this.m_goScreen, this.m_goTexturePicker }.SelectMany(x => Tree(x.transform))
                .Where(x => x.activeInHierarchy && x.name == arParts[0]).Skip(iSkip).FirstOrDefault();
            return go ?? throw new ArgumentException("no active object named " + _strName);
        }

        private static System.Collections.Generic.IEnumerable<GameObject> Tree(Transform _transform)
        {
            // Every object in the subtree, inactive ones included, starting with the root; Find
            // and Show do the filtering.
            return new[] { _transform.gameObject }.Concat(Enumerable.Range(0, _transform.childCount).SelectMany(i => Tree(_transform.GetChild(i))));
        }

        #endregion Input

        #region Show

        /// <summary>
        /// The screen as text: the active objects that can be seen, each with its text, sprite,
        /// toggle state or colour, then the configuration, the camera's focus and the character's rotation.
        /// </summary>
        private void Show()
        {
            ShowTree(this.m_goScreen.transform, 0);
            ShowTree(this.m_goTexturePicker.transform, 0);
            // The configuration is printed as the JSON of its serialized fields, or as none before
            // the first start.
            Console.WriteLine("configuration: " + (this.Creator.CharacterConfiguration == null ? "none" : JsonUtility.ToJson(this.Creator.CharacterConfiguration)));
            // The camera position is compared exactly with the body anchor; any other position is
            // reported as Head.
            Console.WriteLine("camera: " + (this.m_goCamera.transform.position.Equals(this.m_goBodyAnchor.transform.position) ? "Body" : "Head"));
            Console.WriteLine("character rotation: " + this.Character.transform.localEulerAngles.y);
        }

        private static void ShowTree(Transform _transform, int _iDepth)
        {
            GameObject go = _transform.gameObject;
            // An inactive object, or one whose CanvasGroup alpha is 0, is skipped together with
            // its whole subtree.
            if (!go.activeInHierarchy || go.GetComponent<CanvasGroup>()?.alpha == 0)
                return;

            // Indented two spaces per level of depth.
            string strLine = new string(' ', _iDepth * 2) + go.name;
            // Only enabled graphics count: text is quoted, an image's sprite name goes in angle
            // brackets, and a colour is printed only when it isn't white.
            foreach (Graphic graphic in go.GetComponents<Graphic>().Where(x => x.enabled))
            {
                if (graphic is TMP_Text text)
                    strLine += $" \"{text.text}\"";
                if ((graphic as Image)?.sprite != null)
                    strLine += $" <{((Image)graphic).sprite.name}>";
                if (graphic.color != Color.white)
                    strLine += " " + graphic.color;
            }
            foreach (Toggle toggle in go.GetComponents<Toggle>())
                strLine += toggle.isOn ? " [on]" : " [off]";
            Console.WriteLine(strLine);

            for (int i = 0; i < _transform.childCount; i++)
                ShowTree(_transform.GetChild(i), _iDepth + 1);
        }

        #endregion Show
    }
}
