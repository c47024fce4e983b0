/*
 * Checks the rules the jobs depend on, driving the same scene through Run commands. It covers how
 * grid pages wrap and are kept or reset, which items each context offers, where the highlight
 * shows, how the dual colour picker links, which names are invalid, how imports and exports react
 * to bad input, and how the name's edit action is timed.
 */
using ELLEDEX.CharacterCreation;
using RewiredConsts;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests;

// The rules the jobs rest on.
public class RuleTests : SceneTest
{
    [Fact]
    public void GridPage_WrapsLeft_KeptPerModeForSameCategory_ResetForOtherCategoryAndOnHide()
    {
        OpenGrid("BodyStyle", "ShowTorsoClothing", "m_strTorsoClothing", "Shirt");

        // Turning left from the first page wraps to the last page, which holds Coat.
        Run("press UISwitchPageLeft");
        Assert.Contains("Coat", Labels());
        // Another mode's grid in between keeps this mode's page.
        Run("hover HeadStyle", "click ShowHairstyles", "hover BodyStyle", "click ShowTorsoClothing");
        Assert.Contains("Coat", Labels());

        // Opening another category of the same area starts it again on its first page.
        Run("click ShowLegClothing", "click ShowTorsoClothing");
        Assert.Contains("Shirt", Labels());

        // Leaving the screen and starting again also resets the page, even though it was turned
        // right first.
        Run("press UISwitchPageRight", "click MenuBack", "start Player", "hover BodyStyle", "click ShowTorsoClothing");
        Assert.Contains("Shirt", Labels());
    }

    [Fact]
    public void ItemFilter_UniformAndCoatGoldOnlyInLockedEditing_CoatEquipsGreyAtOnceInPlayer()
    {
        OpenGrid("BodyStyle", "ShowTorsoClothing", "m_strTorsoClothing", "Shirt");
        // In Player, Coat shows no variant choice: clicking it equips CoatGrey at once, and the
        // page keeps only Coat.
        Run("press UISwitchPageRight", "click GridItem_0");
        Assert.Equal("*Coat", Labels());
        Assert.Equal("CoatGrey", Config.m_strTorsoClothing);

        // Locked_Editing adds Uniform, and Coat opens its two variants. Stars are removed because
        // the highlight is not under test here.
        Run("click MenuBack", "start Locked_Editing", "hover BodyStyle", "click ShowTorsoClothing", "press UISwitchPageRight");
        Assert.Equal("Coat Uniform", Labels().Replace("*", ""));
        Run("click GridItem_0");
        Assert.Equal("CoatGrey CoatGold", Labels().Replace("*", ""));
    }

    [Fact]
    public void Highlight_OnlyOnThePageThatHoldsTheEquippedItem()
    {
        // CoatGrey lies on the second page, so the first page shows no star.
        OpenGrid("BodyStyle", "ShowTorsoClothing", "m_strTorsoClothing", "CoatGrey");
        Assert.DoesNotContain("*", Labels());
        Run("press UISwitchPageRight");
        Assert.Equal("*Coat", Labels());

        // Going back to the first page and equipping Blouse moves the star there and off the Coat
        // page.
        Run("click PageToggle(Clone)", "click GridItem_1");
        Assert.Equal("<Shirt_TypeA> *Blouse Hoodie Vest Tunic Jacket", Labels());
        Run("press UISwitchPageRight");
        Assert.Equal("Coat", Labels());
    }

    [Fact]
    public void DualColorPicker_EqualColorsOpenLinked_UnlinkReturnsToLastEdited_ReloadLinksAgain()
    {
        Run("start Player", "hover HeadBase");
        // The colours are made equal before the picker opens, and that is what makes it open
        // linked.
        Config.m_eyeColor1 = Config.m_eyeColor2 = Color.red;
        Run("click ShowEyeColorPicker");
        Assert.True(Active("Unlink"));
        Assert.False(Active("Link"));

        Run("click Unlink");
        Assert.True(Active("Link"));
        Assert.False(Active("Unlink"));
        Assert.True(Scene.Find("Color1Toggle").GetComponent<Toggle>().isOn);

        // After colour 2 was last edited, unlinking selects colour 2 instead of colour 1.
        Run("click Color2Toggle", "click Link", "click Unlink");
        Assert.True(Scene.Find("Color2Toggle").GetComponent<Toggle>().isOn);

        Run("hover Background", "hover HeadBase", "click ShowEyeColorPicker");
        Assert.True(Active("Unlink"));
        Assert.False(Active("Link"));
    }

    [Theory]
    [InlineData("   ")]
    [InlineData("a/b")]
    public void NameValidity_BlankOrNotAFileName_ShowsInvalidColor(string name)
    {
        // The on-screen keyboard gives the text untrimmed (`type` trims it).
        Input(name + "\n");
        // Hero is typed first so that the later check shows the keyboard's text replacing a valid
        // name.
        Run("start Player", "click NameInput", "type Hero", "joystick on", "press UIEditName");
        Assert.Equal(name, NameField.text);
        Assert.Equal(Color.red, NameField.textComponent.color);
    }

    [Fact]
    public void Import_OfABadFile_ChangesNothing()
    {
        string path = Path.Combine(Dir, "bad.json");
        File.WriteAllText(path, "not json");
        Run("start Player");
        CharacterCustomizationSaveData configuration = Config;
        string before = Json();

        Input(path + "\n");
        Run("click ImportConfiguration");

        // An unreadable file must leave the configuration object and its values as they were.
        Assert.Same(configuration, Config);
        Assert.Equal(before, Json());
    }

    [Fact]
    public void EditNameAction_InTheFrameTheEditEnds_DoesNotReopenTheField()
    {
        Run("start Player", "click NameInput");

        // The edit action is held down in the frame where typing ends the edit. The field must
        // still end up deselected.
        Scene.Player.SetButton(Actions.UIEditName, true);
        Run("type Hero");

        Assert.Null(Selected);
    }

    // Locked_Editing hides the name field, so the loaded name must count as valid.
    [Fact]
    public void LoadedName_IsValid_SoLockedEditingCanFinish()
    {
        Run("start Player", "click NameInput", "type Hero", "click Finish");
        // Finished is cleared so that the check below sees only the second session's outcome.
        Finished = null;

        Run("start Locked_Editing", "click Finish");

        Assert.Equal(FinishCustomizationMode.Locked, Finished);
    }

    // Export saves to the library first, which an unusable name must skip.
    [Fact]
    public void Export_WithInvalidName_SkipsTheLibraryAndExports()
    {
        string path = Path.Combine(Dir, "export.json");
        Run("start Player", "click NameInput", "type a/b");

        Input(path + "\n");
        // Record.Exception returns whatever the click throws; null means it threw nothing.
        Assert.Null(Record.Exception(() => Run("click ExportConfiguration")));
        Assert.True(File.Exists(path));
        Assert.Null(Scene.Player.ruleSet);
    }
}
