using System;
using System.Linq;
using System.Reflection;
using Fungus;
using GalveLia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start. It plays the host's part, as the engine would with the game's scene files: it creates
/// the objects that the scenes hold with the game's own components, sets their serialized fields,
/// hands them the data files from Resources, loads the first story scene and steps frames until the
/// scene's block has finished, then prints what happened. The log is printed as it comes.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 30f;

    public static void Main()
    {
        // The game's data folder: a new one for each run unless the caller names one.
        if (Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") == null)
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")));
        }
        Application.platform = RuntimePlatform.Android;
        BuildManagers();
        SceneManager.RegisterScene("Day01", BuildDay01);

        // The game opens a story scene through the loading layer; the scene's start block runs once
        // the layer has gone.
        Block block = null;
        LayersManager.GetLayer<LoadingLayer>().Instantiate("Day01", null, () =>
        {
            block = GameObject.Find("Flowchart").GetComponent<Block>();
            block.GetFlowchart().ExecuteBlock(block);
        });
        PlayUntilBlockEnds(() => block);

        // The player loads the autosave: the story resumes after the save point.
        var slot = SaveLoadManager.GetLastSavedSlot();
        Console.WriteLine("Loading slot " + slot);
        SaveLoadManager.LoadFromSlot(slot);
        PlayUntilBlockEnds(() => GameObject.Find("Flowchart")?.GetComponent<Block>());

        Console.WriteLine();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Block finished: " + !block.IsExecuting());
        Console.WriteLine("garry.counter = " + VariablesManager.Instance.GetStringVirtualValue("garry.counter"));
        Console.WriteLine("friend = " + VariablesManager.Instance.GetStringVirtualValue("friend"));
        Console.WriteLine("Items owned: " + string.Join(", ", ItemsManager.Instance.GetModels().Select(m => m.ID)));
        Console.WriteLine("Achievements: " + string.Join(", ", SteamAchievementsManager.Instance
            .QueryModels(m => SteamAchievementsManager.Instance.HasModel(m.name)).Select(m => m.name)));
        Console.WriteLine("Movies played: " + string.Join(", ", Handheld.PlayedMovies));
        Console.WriteLine("Autosave " + slot + ": " + SaveLoadManager.GetSlotInfo(slot));
        Console.WriteLine("Episode 3: " + DLCManager.GetStatus(3));
    }

    /// <summary>
    /// Steps frames until the block has run and ended; the player clicks the first button of each
    /// message shown meanwhile.
    /// </summary>
    private static void PlayUntilBlockEnds(Func<Block> block)
    {
        bool started = false;
        for (int frame = 0; frame < 600 && !(started && !block().IsExecuting()); frame++)
        {
            Engine.Step(FrameTime);
            started = started || (block() != null && block().IsExecuting());
            var message = UnityEngine.Object.FindObjectOfType<MessageLayer>();
            if (message != null)
            {
                var button = message.ButtonsRoot.GetComponentInChildren<Button>();
                Console.WriteLine("Message: " + message.Header.text + " / " + message.Content.text + " [" + button.GetComponentInChildren<Text>().text + "]");
                button.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// The objects that live across scenes: camera, layers with their prefabs, localisation, and the
    /// managers that hold scene data.
    /// </summary>
    private static void BuildManagers()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 5f;
        UnityEngine.Object.DontDestroyOnLoad(camera);

        var layers = new GameObject("Layers").AddComponent<LayersManager>();
        UnityEngine.Object.DontDestroyOnLoad(layers);
        layers.LayerPrefabs.Add(Engine.CreatePrefab("LoadingLayer").AddComponent<LoadingLayer>());
        layers.LayerPrefabs.Add(Engine.CreatePrefab("WaitLayer").AddComponent<WaitLayer>());
        layers.LayerPrefabs.Add(Engine.CreatePrefab("DialogsLayer").AddComponent<DialogsLayer>());
        var message = Engine.CreatePrefab("MessageLayer").AddComponent<MessageLayer>();
        message.Header = message.gameObject.AddComponent<Text>();
        message.Content = ChildOf(message.gameObject, "Content").AddComponent<Text>();
        message.Icon = ChildOf(message.gameObject, "Icon").AddComponent<Image>();
        message.ButtonsRoot = message.transform;
        var buttonText = Engine.CreatePrefab("Label").AddComponent<Text>();
        message.ButtonPrefab = Engine.CreatePrefab("Button").AddComponent<Button>();
        buttonText.transform.SetParent(message.ButtonPrefab.transform, false);
        layers.LayerPrefabs.Add(message);

        var localization = new GameObject("Localization").AddComponent<OwlLocalization>();
        localization._localizationFile = Resources.Load<TextAsset>("localization");
        UnityEngine.Object.DontDestroyOnLoad(localization);

        var saves = new GameObject("SaveLoadManager").AddComponent<SaveLoadManager>();
        saves.DefaultIcon = new Sprite { name = "_icon_any_save" };
        saves.Icons = new[] { saves.DefaultIcon };
        var variables = new GameObject("VariablesManager").AddComponent<VariablesManager>();
        SetField(variables, "_variablesStorage", Resources.Load<TextAsset>("variables"));
        UnityEngine.Object.DontDestroyOnLoad(saves);
        UnityEngine.Object.DontDestroyOnLoad(variables);

        var video = new GameObject("VideoManager");
        video.SetActive(false);
        video.AddComponent<VideoManager>().DataJson = Resources.Load<TextAsset>("movies");
        video.SetActive(true);
        UnityEngine.Object.DontDestroyOnLoad(video);
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// The first story scene: the items panel, a saveable door, and the Flowchart named "Flowchart"
    /// whose block runs when the scene starts.
    /// </summary>
    private static void BuildDay01()
    {
        var itemPrefab = Engine.CreatePrefab("ItemSlot");
        itemPrefab.AddComponent<HorizontalScrollItem>();
        var panel = new GameObject("ItemsPanel");
        panel.SetActive(false);
        SetField(panel.AddComponent<ScrollRectPanel>(), "_itemPrefab", itemPrefab.GetComponent<HorizontalScrollItem>());
        SetField(panel.GetComponent<ScrollRectPanel>(), "_content", panel.transform);
        panel.SetActive(true);

        var door = new GameObject("Door");
        door.AddComponent<SaveableObject>().ID = "door";

        var flowchartObject = new GameObject("Flowchart");
        flowchartObject.AddComponent<Flowchart>();
        var block = flowchartObject.AddComponent<Block>();

        Add<SetVariableExpression>(block, "variable", "garry.counter", "expression", "garry.counter + 3");
        Add<IfExpression>(block, "expression", "garry.counter >= 3 && !mary.ep2.sex");
        Add<SetVariableExpression>(block, "variable", "friend", "expression", "'garry'");
        Add<ItemCmd>(block, "ItemId", "item1", "Action", ItemCmd.ActionType.Give);
        Add<End>(block);
        Add<AchievementCmd>(block, "AchievementID", "ep1_shooter");
        Add<AutoSaveCmd>(block);
        Add<MovieCmd>(block, "MovieName", "intro");
        Add<ShowMessage>(block, "header", "Day 1", "content", "The story goes on.", "waitForClick", true,
            "buttonSettings", new[] { new ShowMessage.ButtonSetting { TextId = "popup.help.ok" } });
    }

    private static GameObject ChildOf(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static T Add<T>(Block block, params object[] fields) where T : Command
    {
        var command = block.gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            SetField(command, (string)fields[i], fields[i + 1]);
        }
        block.CommandList.Add(command);
        return command;
    }

    /// <summary>
    /// Sets a serialized field, as the engine does when it loads a scene.
    /// </summary>
    private static void SetField(object target, string name, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
