/*
 * Drives the character customization screen through one test per job. Each test passes command
 * strings such as start, hover, click, press, slide, pick, type and drag to Run. It then asserts
 * on what the scene shows, on the configuration's fields (read by name with Get and written with
 * Set), on the console output, or on files written under Dir. Lines queued with Input answer the
 * on-screen keyboard and the file browser in order, and an empty line cancels. In the expected
 * grid labels, a star marks the equipped item.
 */
using ELLEDEX.CharacterCreation;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests;

// One test per job.
public class JobTests : SceneTest
{
    /// <summary>
    /// Each constant lists, space-separated, the configuration fields that one Randomize button
    /// owns. Job15 splits them, and its Configuration case joins all four lists.
    /// </summary>
    private const string c_strBodyBase = "m_strBodyType m_strIdlePose m_v2SkinColorSliderValues m_v2RelativeBodySize m_v2RelativeHeadSize";
    private const string c_strHeadBase = "m_strFace m_strRestingFace m_strFaceDetails m_strEyebrows m_eyeColor1 m_eyeColor2";
    private const string c_strBodyStyle = "m_strTorsoClothing m_strWristAccessory m_strLegClothing m_strFootClothing m_strNeckAccessory";
    private const string c_strHeadStyle = "m_strHairstyle m_baseHairColor m_secondHairColor m_strFaceAccessory m_strGlasses m_strMakeup";

    [Theory]
    [InlineData(CharacterCustomizationContext.Player)]
    [InlineData(CharacterCustomizationContext.Locked_Editing)]
    public void Job01_Start_ShowsScreenWithEmptyNameExportAndRotationTarget(CharacterCustomizationContext context)
    {
        // A first session leaves a typed name and a hidden placeholder behind.
        Run("start Player", "click NameInput", "type Hero", "click MenuBack");
        // The second start must clear what the first session left behind. A drag of 10 is expected
        // to show as -5, so the shown rotation is minus half the drag; Job19's drag of 40 gives
        // -20 the same way.
        Run("start " + context, "drag CharacterRotation 10");

        Assert.True(Scene.Screen.bVisible);
        Assert.Equal("", NameField.text);
        Assert.True(NameField.placeholder.gameObject.activeSelf);
        // The name field shows only in the Player context; Locked_Editing hides it.
        Assert.Equal(context == CharacterCustomizationContext.Player, NameField.gameObject.activeSelf);
        Assert.True(Active("ExportConfiguration"));
        Assert.Equal("-5", Shown("character rotation"));
    }

    [Fact]
    public void Job02_HoverArea_SetsActiveAreaAndCamera_BackgroundClearsAreaAndTool()
    {
        Run("start Player", "hover BodyStyle");
        Assert.Equal("Body", Shown("camera"));
        Assert.True(Active("ShowTorsoClothing"));

        // Hovering a second area must hide the first area's tool buttons while a grid opens in the
        // new area.
        Run("hover HeadBase", "click ShowFaceArchetypes");
        Assert.Equal("Head", Shown("camera"));
        Assert.False(Active("ShowTorsoClothing"));
        Assert.True(Active("ItemGrid"));

        // Hovering the background closes both the area's tool buttons and the open grid.
        Run("hover Background");
        Assert.False(Active("ShowFaceArchetypes"));
        Assert.False(Active("ItemGrid"));
    }

    [Theory]
    [MemberData(nameof(Grids))]
    public void Job03_ShowGrid_ShowsItemsInItsShapeWithHighlightAndIcons(string row)
    {
        // Row fields: g[0] is the area, g[1] the button that opens the grid, g[2] the
        // configuration field, g[3] the column count and g[4] the row count. From g[5] on come the
        // first page's labels.
        string[] g = row.Split(' ');
        OpenGrid(g[0], g[1], g[2], g[6]);

        // Items with icons are labelled by name and body type. Any body type other than BodyTypeB
        // counts as TypeA, so Shirt becomes "<Shirt_TypeA>".
        string bodyType = Config.m_strBodyType == "BodyTypeB" ? "TypeB" : "TypeA";
        string[] icons = { "BodyTypeA", "BodyTypeB", "Shirt", "Bob" };
        // The equipped item is g[6], so the star goes on the second label. A row whose labels
        // start "Shirt Blouse" expects "<Shirt_TypeA> *Blouse …", the same string Job04 checks.
        Assert.Equal(string.Join(" ", g.Skip(5).Select((x, i) => (i == 1 ? "*" : "") + (icons.Contains(x) ? $"<{x}_{bodyType}>" : x))), Labels());
        GridLayoutGroup grid = Scene.Find("Grid").GetComponent<GridLayoutGroup>();
        Assert.Equal(int.Parse(g[3]), grid.constraintCount);
        // The 300 by 200 area is split into the grid's columns and rows; for example, 3 columns
        // and 2 rows give cells of 100 by 100.
        Assert.Equal(new Vector2(300f / int.Parse(g[3]), 200f / int.Parse(g[4])), grid.cellSize);
    }

    [Fact]
    public void Job04_TurnPages_WithSwitchActionsAndPageToggles()
    {
        OpenGrid("BodyStyle", "ShowTorsoClothing", "m_strTorsoClothing", "Blouse");

        // Turning right from the first page shows the second page, which holds only Coat, and
        // switches its page toggle on.
        Run("press UISwitchPageRight");
        Assert.Equal("Coat", Labels());
        Assert.True(Scene.Find("PageToggle(Clone)#1").GetComponent<Toggle>().isOn);
        Run("press UISwitchPageLeft");
        Assert.Equal("<Shirt_TypeA> *Blouse Hoodie Vest Tunic Jacket", Labels());
        Run("click PageToggle(Clone)#1");
        Assert.Equal("Coat", Labels());
        // Each of the three page turns (two actions and one toggle click) must log the SwitchPage
        // sound once.
        Assert.Equal(3, Count("[audio] SwitchPage (1)"));
    }

    [Theory]
    [MemberData(nameof(Grids))]
    public void Job05_ClickVariant_EquipsItInConfiguration(string row)
    {
        string[] g = row.Split(' ');
        // The grid opens with g[5] equipped, so clicking GridItem_1 (g[6]) has to change the
        // field.
        OpenGrid(g[0], g[1], g[2], g[5]);

        Run("click GridItem_1");

        Assert.Equal(g[6], Get(g[2]));
    }

    [Fact]
    public void Job06_PieceWithVariants_OpensThem_CloseGoesBackToItems()
    {
        OpenGrid("BodyStyle", "ShowTorsoClothing", "m_strTorsoClothing", "Shirt");

        // GridItem_5 is Jacket, a piece with variants. Clicking it opens the variants instead of
        // equipping anything.
        Run("click GridItem_5");
        Assert.Equal("JacketRed JacketBlue JacketGreen", Labels());
        Assert.Equal("Shirt", Config.m_strTorsoClothing);
        Run("click GridItem_1");
        Assert.Equal("JacketBlue", Config.m_strTorsoClothing);

        // The first close goes back to the pieces and highlights Jacket, because JacketBlue is
        // worn. The second close shuts the grid.
        Run("press UICloseEditingTool");
        Assert.Equal("<Shirt_TypeA> Blouse Hoodie Vest Tunic *Jacket", Labels());
        Run("press UICloseEditingTool");
        Assert.False(Active("ItemGrid"));
    }

    [Theory]
    [InlineData("ShowBodyShapeSlider", "SizeBoxSlider", "m_v2RelativeBodySize")]
    [InlineData("ShowHeadShapeSlider", "SizeBoxSlider", "m_v2RelativeHeadSize")]
    [InlineData("ShowSkinColorPicker", "SkinColorBoxSlider", "m_v2SkinColorSliderValues")]
    public void Job07_Slider_WritesItsValueOnly(string show, string slider, string field)
    {
        Run("start Player", "hover BodyBase", "click " + show);
        // Json(field) must come out the same after the slide, so no field besides the slider's own
        // may change.
        string others = Json(field);

        Run($"slide {slider} 0.25 0.75");

        Assert.Equal(new Vector2(0.25f, 0.75f), Get(field));
        Assert.Equal(others, Json(field));
    }

    [Theory]
    [InlineData("HeadBase", "ShowEyeColorPicker", "m_eyeColor1", "m_eyeColor2")]
    [InlineData("HeadStyle", "ShowHairColorPicker", "m_baseHairColor", "m_secondHairColor")]
    public void Job08_ColorPicker_WritesColor1Color2AndLinked(string area, string show, string color1, string color2)
    {
        Color green = new Color(0, 1, 0), blue = new Color(0, 0, 1), yellow = new Color(1, 1, 0);
        Run("start Player");
        // The two colours start different so that the picker opens unlinked; RuleTests shows that
        // equal colours open it linked.
        Set(color1, Color.red);
        Set(color2, Color.white);

        // With nothing chosen, the first pick goes to colour 1 and leaves colour 2 white.
        Run("hover " + area, "click " + show, "pick ColorPicker 0 1 0");
        Assert.Equal((green, Color.white), (Get(color1), Get(color2)));
        Run("click Color2Toggle", "pick ColorPicker 0 0 1");
        Assert.Equal((green, blue), (Get(color1), Get(color2)));
        // Linking copies the last edited colour (colour 2) onto the other.
        Run("click Link");
        Assert.Equal((blue, blue), (Get(color1), Get(color2)));
        // While linked, one pick writes both colours.
        Run("pick ColorPicker 1 1 0");
        Assert.Equal((yellow, yellow), (Get(color1), Get(color2)));
    }

    [Fact]
    public void Job09_Name_ClickOrActionSelects_TypingSetsIt_JoystickUsesKeyboard()
    {
        Run("start Player", "click NameInput");
        Assert.Same(NameField.gameObject, Selected);
        Run("type Hero");
        Assert.Equal("Hero", Config.m_strCharacterName);
        // A valid name is shown in white, and typing ends the edit, which clears the selection.
        Assert.Equal(Color.white, NameField.textComponent.color);
        Assert.Null(Selected);

        Run("press UIEditName");
        Assert.Same(NameField.gameObject, Selected);

        Input("Keyed\n");
        // The keyboard's line replaces the field's whole text, so the x typed just before does not
        // survive.
        Run("type x", "joystick on", "press UIEditName");
        Assert.Equal("Keyed", Config.m_strCharacterName);
        Assert.Equal("Keyed", NameField.text);
        // The keyboard's edit ends by deselecting the field, so the action can open it again.
        Assert.Null(Selected);
    }

    [Fact]
    public void Job10_SaveToLibrary_ValidNameSavesAndFinishes_InvalidRefused() => SaveFlow("SaveToLibrary", FinishCustomizationMode.Saved);

    [Fact]
    public void Job11_Finish_ValidNameSavesAndFinishesLocked_InvalidRefused() => SaveFlow("Finish", FinishCustomizationMode.Locked);

    /// <summary>
    /// Runs the refusal first: with no name, nothing finishes, the screen stays, the field's
    /// animation plays and the InvalidName sound is logged once. Then a valid name saves and
    /// finishes with the given mode.
    /// </summary>
    private void SaveFlow(string button, FinishCustomizationMode mode)
    {
        // The new character has no name yet.
        Run("start Player", "click " + button);
        Assert.Null(Finished);
        Assert.True(Scene.Screen.bVisible);
        Assert.True(NameField.GetComponent<Animation>().isPlaying);
        Assert.Equal(1, Count("[audio] InvalidName (1)"));

        Run("click NameInput", "type Hero", "click " + button);
        Assert.Equal(mode, Finished);
        Assert.False(Scene.Screen.bVisible);
        // The saved file lies in Dir's CharacterLibrary folder, is named after the character, and
        // must hold the configuration that Json() reports.
        Assert.Equal(Json(), JsonOf(File.ReadAllText(Path.Combine(Dir, "CharacterLibrary", "Hero.json"))));
    }

    [Fact]
    public void Job12_Export_WritesWhereBrowserSays_CancelWritesNothing()
    {
        string path = Path.Combine(Dir, "export.json");
        Run("start Player", "click NameInput", "type Hero");

        // The queued path answers the save browser, and the output must name Hero.json, taken from
        // the character's name.
        Input(path + "\n");
        Run("click ExportConfiguration");
        Assert.Contains("(Hero.json)", Out.ToString());
        Assert.Equal(Json(), JsonOf(File.ReadAllText(path)));
        Assert.Null(Scene.Player.ruleSet);

        // The exported file is removed first, so after the cancel Dir must hold no files at all.
        // GetFiles lists only files directly in Dir, so the library folder's contents do not
        // count.
        File.Delete(path);
        Input("\n");
        Run("click ExportConfiguration");
        Assert.Empty(Directory.GetFiles(Dir));
    }

    [Fact]
    public void Job13_Import_LoadsChosenFileAndName_CancelChangesNothing()
    {
        Run("start Player");
        CharacterCustomizationSaveData configuration = Config;
        string before = Json();
        CharacterCustomizationSaveData data = JsonUtility.FromJson<CharacterCustomizationSaveData>(before);
        data.m_strCharacterName = "Imported";
        // The torso item is forced to differ (Tunic if it was already Vest), so a successful
        // import must change the JSON.
        data.m_strTorsoClothing = data.m_strTorsoClothing == "Vest" ? "Tunic" : "Vest";
        string path = Path.Combine(Dir, "import.json");
        File.WriteAllText(path, JsonUtility.ToJson(data));

        // The first click reads the empty line and cancels; the second reads the path and imports.
        Input("\n" + path + "\n");
        Run("click ImportConfiguration");
        // A cancelled import must keep the very same configuration object, not only equal values.
        Assert.Same(configuration, Config);
        Assert.Equal(before, Json());

        Run("click ImportConfiguration");
        Assert.Equal(JsonUtility.ToJson(data), Json());
        Assert.Equal("Imported", NameField.text);
    }

    [Fact]
    public void Job14_Back_RevertsFinishesRevertedAndPlaysSound()
    {
        Run("start Player");
        string start = Json();

        // The slide changes the body size; Back must undo it and finish as Reverted.
        Run("hover BodyBase", "click ShowBodyShapeSlider", "slide SizeBoxSlider 0.5 0.5", "click MenuBack");

        Assert.Equal(start, Json());
        Assert.Equal(FinishCustomizationMode.Reverted, Finished);
        Assert.False(Scene.Screen.bVisible);
        Assert.Equal(1, Count("[audio] MenuBack (1)"));
    }

    [Theory]
    [InlineData("BodyBase", c_strBodyBase)]
    [InlineData("HeadBase", c_strHeadBase)]
    [InlineData("BodyStyle", c_strBodyStyle)]
    [InlineData("HeadStyle", c_strHeadStyle)]
    [InlineData("Configuration", c_strBodyBase + " " + c_strHeadBase + " " + c_strBodyStyle + " " + c_strHeadStyle)]
    public void Job15_Randomize_SetsItsGroupOnly(string group, string fields)
    {
        string[] names = fields.Split(' ');
        Run("start Player");
        foreach (string name in names)
            Set(name, Get(name) switch { Vector2 => new Vector2(-1, -1), Color => new Color(-1, -1, -1, -1), _ => null });
        string others = Json(names);

        // Only the Configuration button is reachable without hovering an area first.
        if (group != "Configuration")
            Run("hover " + group);
        Run("click Randomize" + group);

        Assert.Equal(others, Json(names));
        foreach (object value in names.Select(Get))
        {
            Assert.NotNull(value);
            // Each vector's two values and each colour's r, g and b must lie in 0 to 1; alpha is
            // not checked.
            Assert.All(value switch { Vector2 v => new[] { v.x, v.y }, Color c => new[] { c.r, c.g, c.b }, _ => new float[0] }, x => Assert.InRange(x, 0f, 1f));
        }
        // The randomized resting face must be one that the randomized face allows.
        Assert.Contains(Config.RestingFace, Config.Face.arRestingFaces);
    }

    [Fact]
    public void Job16_Tooltip_ShowsNameAndFollowsPageTurn()
    {
        OpenGrid("BodyStyle", "ShowTorsoClothing", "m_strTorsoClothing", "Shirt");
        // The tooltip is fetched once before the page turn, so the same object must show the new
        // page's item afterwards.
        GameObject tooltip = Child(Scene.Find("GridItem_0"), "Tooltip");

        Run("hover GridItem_0");
        Assert.True(tooltip.activeSelf);
        Assert.Equal("Shirt", tooltip.GetComponent<TMPro.TMP_Text>().text);

        Run("press UISwitchPageRight");
        Assert.Equal("Coat", tooltip.GetComponent<TMPro.TMP_Text>().text);
    }

    [Theory]
    [InlineData("BodyBase", "ShowBodyShapeSlider", "SizeBoxSlider")]
    [InlineData("BodyBase", "ShowSkinColorPicker", "SkinColorBoxSlider")]
    [InlineData("HeadBase", "ShowEyeColorPicker", "ColorPicker")]
    [InlineData("HeadStyle", "ShowHairColorPicker", "ColorPicker")]
    public void Job17_CloseAction_ClosesTool_HeldSubmitKeepsItOpenAndHidesBackground(string area, string show, string tool)
    {
        // Holding UISubmit must keep the tool open against the close action and hide the
        // background.
        Run("start Player", "hover " + area, "click " + show, "hold UISubmit", "press UICloseEditingTool");
        Assert.True(Active(tool));
        Assert.False(Active("Background"));

        Run("release UISubmit", "press UICloseEditingTool");
        Assert.False(Active(tool));
        Assert.True(Active("Background"));
    }

    [Fact]
    public void Job18_TextureColorPicker_SlidePicksPixel_RandomGivesTextureColors()
    {
        Texture2D texture = (Texture2D)Scene.TexturePicker.GetComponentInChildren<RawImage>().texture;

        // The slide values 1.7 and 2.2 must pick pixel (1, 2), so the picker drops the fractions.
        Run("slide TextureSlider 1.7 2.2");
        Assert.Contains("[texture picker] " + texture.GetPixel(1, 2), Out.ToString());

        // 400 draws miss one of the 16 pixels with a chance of about 1e-10.
        var pixels = Enumerable.Range(0, 16).Select(i => texture.GetPixel(i % 4, i / 4)).ToHashSet();
        // Set equality requires every draw to be one of the texture's pixels and every pixel to be
        // drawn at least once.
        Assert.True(pixels.SetEquals(Enumerable.Range(0, 400).Select(_ => Scene.TexturePicker.GetRandomColor())));
    }

    [Fact]
    public void Job19_DragTurnsCharacter_HidingResetsIt()
    {
        Run("start Player", "drag CharacterRotation 40");
        Assert.Equal("-20", Shown("character rotation"));

        // Hiding the screen resets the rotation to 0, and a drag while hidden leaves it there.
        Run("click MenuBack");
        Assert.Equal("0", Shown("character rotation"));
        Run("drag CharacterRotation 40");
        Assert.Equal("0", Shown("character rotation"));
    }
}
