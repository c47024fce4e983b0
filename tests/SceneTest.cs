using ELLEDEX.CharacterCreation;
using Example;
using RewiredConsts;
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

// A fresh scene per test, with its own console, input and data folder.
public abstract class SceneTest : IDisposable
{
    // The 15 item grids: area, Show method, configuration field, columns, rows, the items of page 0.
    public static readonly TheoryData<string> Grids = new TheoryData<string>
    {
        "BodyBase ShowBodyArchetypes m_strBodyType 2 1 BodyTypeA BodyTypeB",
        "BodyBase ShowIdlePoses m_strIdlePose 3 2 PoseRelaxed PoseProud",
        "HeadBase ShowFaceArchetypes m_strFace 3 3 FaceRound FaceLong",
        "HeadBase ShowRestingFaces m_strRestingFace 3 3 Smile Frown",
        "HeadBase ShowFaceDetails m_strFaceDetails 3 3 Freckles Scar",
        "HeadBase ShowEyebrowTypes m_strEyebrows 3 3 BrowsThin BrowsThick",
        "BodyStyle ShowTorsoClothing m_strTorsoClothing 3 2 Shirt Blouse Hoodie Vest Tunic Jacket",
        "BodyStyle ShowWristAccessories m_strWristAccessory 3 3 Watch Bracelet",
        "BodyStyle ShowLegClothing m_strLegClothing 3 2 Jeans Skirt",
        "BodyStyle ShowFootClothing m_strFootClothing 3 3 Boots Sneakers",
        "BodyStyle ShowNeckAccessories m_strNeckAccessory 3 3 Scarf Necklace",
        "HeadStyle ShowHairstyles m_strHairstyle 3 3 Bob Bun",
        "HeadStyle ShowFaceAccessories m_strFaceAccessory 3 3 Earrings NosePiercing",
        "HeadStyle ShowGlasses m_strGlasses 3 3 RoundGlasses Sunglasses",
        "HeadStyle ShowMakeup m_strMakeup 3 3 Lipstick Eyeliner",
    };

    private readonly TextWriter m_oldOut = Console.Out;
    private readonly TextReader m_oldIn = Console.In;

    protected readonly StringWriter Out = new StringWriter();
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "cc-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly Scene Scene;
    protected FinishCustomizationMode? Finished;

    protected SceneTest()
    {
        Console.SetOut(Out);
        Input("");
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Dir);
        Scene = new Scene();
        CharacterCreator.OnCharacterCreationFinished += OnFinished;
    }

    public void Dispose()
    {
        CharacterCreator.OnCharacterCreationFinished -= OnFinished;
        if (CharacterCreator.bActive)
            Scene.Creator.FinishCharacterCreation(FinishCustomizationMode.Reverted);
        // Finishing is not enough: the old screen stays subscribed to the static start event,
        // is shown again by the next test's start and would read the shared player's input.
        Scene.Unload();
        foreach (int action in typeof(Actions).GetFields().Select(x => (int)x.GetValue(null)))
            Scene.Player.SetButton(action, false);
        Scene.Player.controllers.joystickCount = 0;
        Console.SetOut(m_oldOut);
        Console.SetIn(m_oldIn);
        Directory.Delete(Dir, true);
    }

    private void OnFinished(FinishCustomizationMode mode) => Finished = mode;

    protected CharacterCustomizationSaveData Config => Scene.Creator.CharacterConfiguration;
    protected TMP_InputField NameField => Scene.Screen.GetComponentInChildren<TMP_InputField>(true);
    protected static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            Scene.Run(command);
    }

    // The lines that the file browser or the on-screen keyboard will read.
    protected static void Input(string lines) => Console.SetIn(new StringReader(lines));

    protected bool Active(string name)
    {
        try { Scene.Find(name); return true; }
        catch (ArgumentException) { return false; }
    }

    protected static GameObject Child(GameObject go, string name) =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).First(x => x.name == name);

    protected object Get(string field) => typeof(CharacterCustomizationSaveData).GetField(field).GetValue(Config);
    protected void Set(string field, object value) => typeof(CharacterCustomizationSaveData).GetField(field).SetValue(Config, value);

    // The configuration (or a file's) as JSON, the given fields left at their defaults.
    protected string Json(params string[] without) => JsonOf(JsonUtility.ToJson(Config), without);

    protected static string JsonOf(string json, params string[] without)
    {
        CharacterCustomizationSaveData copy = JsonUtility.FromJson<CharacterCustomizationSaveData>(json);
        foreach (string name in without)
            typeof(CharacterCustomizationSaveData).GetField(name).SetValue(copy, null);
        return JsonUtility.ToJson(copy);
    }

    // The last value that `show` printed for the key (camera, character rotation).
    protected string Shown(string key)
    {
        Run("show");
        return Out.ToString().Split('\n').Last(x => x.StartsWith(key + ": ")).Substring(key.Length + 2).Trim();
    }

    // The visible grid items: <sprite> or the name, with * when highlighted.
    protected string Labels()
    {
        Transform grid = Scene.Find("Grid").transform;
        return string.Join(" ", Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject).Where(x => x.activeSelf).Select(x =>
            (Child(x, "Highlight").activeSelf ? "*" : "") +
            (Child(x, "Icon").activeSelf ? $"<{Child(x, "Icon").GetComponent<Image>().sprite.name}>" : Child(x, "Text").GetComponent<TMP_Text>().text)));
    }

    // Starts as Player with body type A and the round face, equips the item and opens the grid.
    protected void OpenGrid(string area, string show, string field, string equipped)
    {
        Run("start Player");
        Config.m_strBodyType = "BodyTypeA";
        Config.m_strFace = "FaceRound";
        Set(field, equipped);
        Run("hover " + area, "click " + show);
    }

    protected int Count(string text) => Out.ToString().Split(text).Length - 1;
}
