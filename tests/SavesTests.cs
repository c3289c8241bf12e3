/*
 * Tests the save and load system, store purchases, downloadable-episode status and scene loading
 * against a freshly reset Engine. The constructor gives each test its own temporary directory for
 * persistent and streaming data, registers the layer prefabs and localization that the managers
 * show messages with, and records every log message in _log. Story builds the save managers and
 * loads a scene whose flowchart the tests drive through Run. Slot, Meta and Json then read slot
 * files and the saves.meta index straight from disk to check what was written. Dispose resets the
 * Engine again and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Fungus;
using GalveLia;
using OldSaves;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SavesTests : IDisposable
{
    /// <summary>
    /// Store product ID of chapter 3. Purchase and UnityPurchasing.Pay are both keyed by it, and
    /// the store is expected to log a line starting with it during setup.
    /// </summary>
    private const string Chapter3 = "com.evtanor.onedayinlondon.chapter3";
    /// <summary>
    /// A GUID makes the directory unique per test instance, so runs never share save files; Dispose
    /// deletes it recursively.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "saves-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Holds only the text of each log message received after the constructor subscribes; tests
    /// search it for expected errors and file paths.
    /// </summary>
    private readonly List<string> _log = new List<string>();

    public SavesTests()
    {
        // The Engine is reset before the paths are set and any object is created.
        Engine.Reset();
        // Both paths are set before any manager exists; tests later reach these directories
        // through Application.persistentDataPath and Application.streamingAssetsPath.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(_dir, "data"));
        Environment.SetEnvironmentVariable("STREAMING_ASSETS_PATH", Path.Combine(_dir, "streaming"));
        Application.logMessageReceived += (text, trace, type) => _log.Add(text);
        var layers = new GameObject("Layers").AddComponent<LayersManager>();
        // Kept across scene loads, because Story and the load tests replace the active scene while
        // the layers must stay available.
        UnityEngine.Object.DontDestroyOnLoad(layers.gameObject);
        // WaitLayer is shown during store requests, LoadingLayer carries scene loads from Story
        // and LoadFromSlot, and DialogsLayer holds the dialog log.
        foreach (var type in new[] { typeof(WaitLayer), typeof(LoadingLayer), typeof(DialogsLayer) })
            layers.LayerPrefabs.Add((LayerBase)Engine.CreatePrefab(type.Name).AddComponent(type));
        // Header, Content and Icon must be wired, because Message() reads Header and Content of
        // the shown copy.
        var message = Engine.CreatePrefab("Message").AddComponent<MessageLayer>();
        message.Header = message.gameObject.AddComponent<Text>();
        message.Content = new GameObject("Content").AddComponent<Text>();
        message.Icon = new GameObject("Icon").AddComponent<Image>();
        layers.LayerPrefabs.Add(message);
        // Loads the "localization" resource, so store messages such as the purchase-failed header
        // come out as the expected text.
        new GameObject("Localization").AddComponent<OwlLocalization>()._localizationFile = Resources.Load<TextAsset>("localization");
        // Advances one step so the components just created finish starting before the test body
        // runs.
        FungusFlow.Steps(1);
    }

    public void Dispose()
    {
        Engine.Reset();
        // The recursive delete removes slot files, saves.meta and any file written under streaming
        // assets.
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Assigned by the Day01 builder in Story: the scene's flow, the saveable door, the marks after
    /// the autosave and after SceneLoaded, and the block holding the autosave.
    /// </summary>
    private FungusFlow _flow;
    private GameObject _door, _after, _started;
    private Block _main;

    // The managers (kept across loads) and the story scene "Day01", loaded through LoadingLayer:
    // a Flowchart named "Flowchart" with a variable, a closed (inactive) saveable door, the block
    // [autosave, mark] and a SceneLoaded block [mark].
    private void Story()
    {
        // Icons lists the sprites a saved icon name resolves to; DefaultIcon is what an empty slot
        // reports, as the slot-query test expects "default" for A3.
        var saves = new GameObject("Saves").AddComponent<SaveLoadManager>();
        saves.DefaultIcon = new Sprite { name = "default" };
        saves.Icons = new[] { saves.DefaultIcon, new Sprite { name = "day" } };
        // Sets the private _variablesStorage field to the "variables" resource that
        // VariablesManager keeps its global variables in.
        FungusFlow.Set(new GameObject("Variables").AddComponent<VariablesManager>(), "_variablesStorage", Resources.Load<TextAsset>("variables"));
        // Both singletons must exist before the scene loads, since the scene's saveable objects
        // and variables are saved through them.
        Assert.True(SaveLoadManager.Instance && VariablesManager.Instance);
        // The builder runs each time Day01 is built, so a later load from a slot reassigns these
        // fields to the freshly built objects.
        SceneManager.RegisterScene("Day01", () =>
        {
            _flow = new FungusFlow();
            _flow.Variable<IntegerVariable>("count");
            _door = new GameObject("Door");
            _door.transform.SetParent(new GameObject("Room").transform);
            _door.AddComponent<SaveableObject>().ID = "door";
            // The door starts inactive, so a save can show whether it was activated afterwards.
            _door.SetActive(false);
            _flow.Add<AutoSaveCmd>();
            // _after becomes active only once the main block has run past its autosave.
            _after = _flow.Mark();
            _main = _flow.Block;
            // A second block, triggered by SceneLoaded; _started shows whether a load started the
            // scene instead of resuming a saved block.
            _flow.Handler<SceneLoaded>();
            _started = _flow.Mark();
        });
        LayersManager.GetLayer<LoadingLayer>().Instantiate("Day01", null, null);
        // Three steps let the loading layer finish the load and fire SceneLoaded.
        FungusFlow.Steps(3);
    }

    // Runs a new block of the story's flowchart.
    private void Run(params Action[] commands)
    {
        // A new Block component, so the given commands go into a fresh block rather than into the
        // scene's main or SceneLoaded block.
        _flow.Block = _flow.GameObject.AddComponent<Block>();
        foreach (var add in commands)
            add();
        _flow.Run();
    }

    private static JsonElement Json(string file)
    {
        return JsonDocument.Parse(File.ReadAllText(file)).RootElement;
    }

    private static JsonElement Slot(string slot)
    {
        return Json(SaveLoadManager.GetFilePath(slot));
    }

    private static JsonElement Meta(string slot)
    {
        // saves.meta is one JSON object keyed by slot ID; GetProperty throws if the slot has no
        // entry.
        return Json(Path.Combine(Application.persistentDataPath, "saves.meta")).GetProperty(slot);
    }

    private static bool Shown<T>() where T : LayerBase
    {
        var layer = UnityEngine.Object.FindObjectOfType<T>();
        // A popped layer can stay in the scene while inactive, so existence alone does not mean it
        // is shown.
        return layer != null && layer.gameObject.activeSelf;
    }

    private static string Message()
    {
        var layer = UnityEngine.Object.FindObjectOfType<MessageLayer>();
        // Header and content are joined with "|", so one assertion checks both.
        return layer.Header.text + "|" + layer.Content.text;
    }

    // The test pays for chapter 3; buying it then installs its delivered bundle.
    private void BuyChapter3()
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        // An empty file named chapter3 in streaming assets is what the install is expected to pick
        // up as the episode's bundle.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "chapter3"), "");
        // Pay marks the product as paid in the store controller first, so the purchase that BuyDlc
        // starts succeeds.
        UnityPurchasing.Pay(StoreManager.Instance._controller, Chapter3);
        Assert.True(DLCManager.BuyDlc(3));
        // One step lets the purchase complete and install the episode.
        FungusFlow.Steps(1);
    }

    [Fact]
    public void StorePurchasesFailUnpaidAndGoThroughOncePaid()
    {
        var store = StoreManager.Instance;
        // The store is expected to log a line starting with the chapter 3 ID while it sets up.
        Assert.Contains(_log, l => l.StartsWith(Chapter3));
        int bought = 0;
        store.Purchase(Chapter3, () => bought++);
        // WaitLayer shows while the request is pending; one step resolves it.
        Assert.True(Shown<WaitLayer>());
        FungusFlow.Steps(1);
        Assert.False(Shown<WaitLayer>());
        Assert.Equal("Purchase failed: Chapter 3|Purchasing is not available.", Message());
        Assert.False(StoreManager.HasReceipt(3));

        // After paying, two purchases are issued before the step; bought ends at 1, not 11, so
        // only the first request's callback runs.
        UnityPurchasing.Pay(store._controller, Chapter3);
        store.Purchase(Chapter3, () => bought++);
        store.Purchase(Chapter3, () => bought += 10);
        FungusFlow.Steps(1);
        Assert.Equal(1, bought);
        Assert.StartsWith("Thank you!|", Message());
        Assert.True(StoreManager.HasReceipt(3));

        // Restore also shows WaitLayer until the next step and then reports through the message
        // layer.
        store.RestoreTransactions();
        Assert.True(Shown<WaitLayer>());
        FungusFlow.Steps(1);
        Assert.False(Shown<WaitLayer>());
        Assert.StartsWith("Restore purchases|", Message());
    }

    [Fact]
    public void PaidEpisodeStaysUnpaidThroughTheStoreAndInstallsOnlyWithAReceipt()
    {
        // Episode 1 is Locked and cannot be bought, while chapter 3 starts as NotPurchased.
        Assert.True(DLCManager.DlcCanBeDownloaded);
        Assert.Equal(DLCStatus.Locked, DLCManager.GetStatus(1));
        Assert.False(DLCManager.BuyDlc(1));
        Assert.Equal(DLCStatus.NotPurchased, DLCManager.GetStatus(3));
        // BuyDlc returns true when the request starts, yet an unpaid episode stays NotPurchased
        // after the step, and InstallDlc is refused with progress 0.
        Assert.True(DLCManager.BuyDlc(3));
        FungusFlow.Steps(1);
        Assert.Equal(DLCStatus.NotPurchased, DLCManager.GetStatus(3));
        Assert.False(DLCManager.InstallDlc(3));
        Assert.Equal(0f, DLCManager.GetInstallProgress(3));

        BuyChapter3();
        Assert.Equal(DLCStatus.Installed, DLCManager.GetStatus(3));
        Assert.Equal(1f, DLCManager.GetInstallProgress(3));
        // Uninstalling drops an installed episode back to Purchased. A second uninstall returns
        // false, a reinstall succeeds, and an unknown episode 7 is Unavailable.
        Assert.True(DLCManager.UninstallDlc(3));
        Assert.Equal(DLCStatus.Purchased, DLCManager.GetStatus(3));
        Assert.False(DLCManager.UninstallDlc(3));
        Assert.True(DLCManager.InstallDlc(3));
        Assert.Equal(DLCStatus.Unavailable, DLCManager.GetStatus(7));
    }

    [Fact]
    public void ScenesLoadOnActivationAndABundleSceneAfterItsBundles()
    {
        // The Room object is created only when the Day01 builder runs, so its absence shows the
        // scene was not activated.
        SceneManager.RegisterScene("Day01", () => new GameObject("Room"));
        SceneManager.RegisterScene("Day02", () => { });
        AssetBundle.RegisterScene("chapter3", "Day17B", () => { });
        // An async load does not activate the scene while allowSceneActivation is false, even
        // after three steps.
        var load = DLCManager.LoadSceneAsync("Day01");
        FungusFlow.Steps(3);
        Assert.False(load.isDone);
        Assert.Null(GameObject.Find("Room"));
        load.allowSceneActivation = true;
        FungusFlow.Steps(3);
        Assert.True(load.isDone);
        Assert.Equal("Day01", SceneManager.GetActiveScene().name);

        DLCManager.LoadScene("Day02");
        FungusFlow.Steps(1);
        Assert.Equal("Day02", SceneManager.GetActiveScene().name);

        // Day17B lives in the chapter3 bundle, so it loads only after the episode is bought and
        // installed. Five steps cover loading the bundle and then the scene, and the bundle stays
        // loaded afterwards.
        BuyChapter3();
        load = DLCManager.LoadSceneAsync("Day17B");
        load.allowSceneActivation = true;
        FungusFlow.Steps(5);
        Assert.True(load.isDone);
        Assert.Equal("Day17B", SceneManager.GetActiveScene().name);
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "chapter3");
    }

    [Fact]
    public void AutoSaveFillsTheAutoSlotsInTurnAndNamedSlotsAndGoesOnAfterAFailure()
    {
        Story();
        ((IntegerVariable)_flow.Flowchart.Variables[0]).Value = 3;
        VariablesManager.Instance.SetValue("garry.counter", 2);
        _door.transform.position = new Vector3(1, 2, 0);
        // A directory at M2's file path makes writing that slot fail, to show the block still goes
        // on.
        Directory.CreateDirectory(SaveLoadManager.GetFilePath("M2"));
        AutoSaveCmd second = null;
        // Five unnamed autosaves go to A0, A1, A2, A3, then wrap to A0. So A0 ends with the fifth
        // save's "day" icon and a later date than A3, and A1 holds the second command. The named
        // slots are m1, zz, M2 (failing) and m3 (Custom).
        Run(() => _flow.Add<AutoSaveCmd>("Icon", new Sprite { name = "lost" }),
            () => second = _flow.Add<AutoSaveCmd>(),
            () => _flow.Add<AutoSaveCmd>(),
            () => _flow.Add<AutoSaveCmd>(),
            () => _flow.Add<AutoSaveCmd>("Icon", new Sprite { name = "day" }),
            () => _flow.Add<AutoSaveCmd>("Slot", "m1"),
            () => _flow.Add<AutoSaveCmd>("Slot", "zz"),
            () => _flow.Add<AutoSaveCmd>("Slot", "M2"),
            () => _flow.Add<AutoSaveCmd>("Slot", "m3", "Type", AutoSaveCmd.SaveType.Custom),
            () => _after = _flow.Mark());

        Assert.True(_after.activeSelf);
        // The failed M2 write is logged with its file name, and _after is still active.
        Assert.Contains(_log, l => l.Contains("slot_M2.odl"));
        Assert.Equal("day", Meta("A0").GetProperty("icon").GetString());
        Assert.Equal("default", Meta("A3").GetProperty("icon").GetString());
        Assert.True(long.Parse(Meta("A0").GetProperty("date").GetString()) > long.Parse(Meta("A3").GetProperty("date").GetString()));
        // Slot names are upper-cased (m1 is stored as M1), and "zz" is not written at all.
        Assert.Equal("Day01", Meta("M1").GetProperty("scene").GetString());
        Assert.False(File.Exists(SaveLoadManager.GetFilePath("ZZ")));
        var full = Slot("A1");
        Assert.Equal(second.ItemId, full.GetProperty("last_command").GetInt32());
        Assert.Equal(3, full.GetProperty("fungus_variables").GetProperty("count").GetInt32());
        Assert.Equal(2, full.GetProperty("variables").GetProperty("garry.counter").GetInt32());
        Assert.Equal(1, full.GetProperty("objects").GetProperty("door").GetProperty("x").GetDouble());
        var custom = Slot("M3");
        // A Custom save stores no resume point (-1) and no flowchart variables or scene objects.
        Assert.Equal(-1, custom.GetProperty("last_command").GetInt32());
        Assert.Empty(custom.GetProperty("fungus_variables").EnumerateObject());
        Assert.Empty(custom.GetProperty("objects").EnumerateObject());
    }

    [Fact]
    public void SnapshotCommandsLockTheSaveOnTheSnapshotAndUnlockIt()
    {
        Story();
        // The snapshot is taken while the door is still inactive, so the M0 save made after
        // activating it still records inactive.
        Run(() => _flow.Add<MakeSaveSnapshot>());
        _door.SetActive(true);
        SaveLoadManager.SaveToSlot("M0");
        // After ClearSaveSnapshot, saves read the live state again, so M1 records the door as
        // active.
        Run(() => _flow.Add<ClearSaveSnapshot>());
        SaveLoadManager.SaveToSlot("M1");
        Assert.False(Slot("M0").GetProperty("objects").GetProperty("door").GetProperty("active").GetBoolean());
        Assert.True(Slot("M1").GetProperty("objects").GetProperty("door").GetProperty("active").GetBoolean());
    }

    [Fact]
    public void LoadingRestoresTheStateAndResumesAfterTheAutoSaveOrStartsTheScene()
    {
        Story();
        ((IntegerVariable)_flow.Flowchart.Variables[0]).Value = 3;
        VariablesManager.Instance.SetValue("garry.counter", 2);
        _door.SetActive(true);
        _door.transform.position = new Vector3(1, 2, 0);
        // Running the main block autosaves into A0 with the door active and then reaches _after.
        _flow.Block = _main;
        _flow.Run();
        Assert.True(_after.activeSelf);
        // Two Custom saves; M1 names scene Day17B, whose bundle was never installed here.
        Run(() => _flow.Add<AutoSaveCmd>("Slot", "M0", "Type", AutoSaveCmd.SaveType.Custom),
            () => _flow.Add<AutoSaveCmd>("Slot", "M1", "Type", AutoSaveCmd.SaveType.Custom, "SceneName", "Day17B"));
        // The global is changed after saving, so the load must bring back 2.
        VariablesManager.Instance.SetValue("garry.counter", 5);

        // Loading M1 shows no loading layer, because its scene is not available.
        SaveLoadManager.LoadFromSlot("M1");
        Assert.False(Shown<LoadingLayer>());
        // Loading A0 rebuilds the scene and restores the door, flowchart variable and global
        // variable. It resumes after the saved autosave, so _after is active, SceneLoaded's block
        // does not run, and no new autosave reaches A1.
        SaveLoadManager.LoadFromSlot("A0");
        FungusFlow.Steps(5);
        Assert.True(_door.activeSelf);
        Assert.Equal(2f, _door.transform.position.y);
        Assert.Equal(3, ((IntegerVariable)_flow.Flowchart.Variables[0]).Value);
        Assert.Equal(2, VariablesManager.Instance.GetIntValue("garry.counter"));
        Assert.True(_after.activeSelf);
        Assert.False(_started.activeSelf);
        Assert.False(File.Exists(SaveLoadManager.GetFilePath("A1")));

        // M0 is a Custom save with no resume point, so the scene starts through its SceneLoaded
        // block instead.
        SaveLoadManager.LoadFromSlot("M0");
        FungusFlow.Steps(5);
        Assert.True(_started.activeSelf);
        Assert.False(_after.activeSelf);
    }

    [Fact]
    public void SlotQueriesReadTheMetaAndTheSlotFiles()
    {
        Story();
        SaveLoadManager.SaveToSlot("M0", "mine");
        // CurrentIcon is stored with the next save, which A0 then reports as its icon.
        SaveLoadManager.CurrentIcon = "day";
        SaveLoadManager.SaveToSlot("A0");
        Run(() => _flow.Add<AutoSaveCmd>("Slot", "e3d17b", "Type", AutoSaveCmd.SaveType.Custom, "SceneName", "Day17B"));

        // Slot info is the save name if set, otherwise the save date from its ticks. E1D1 has
        // fixed episode text though never saved, and an empty slot gives "".
        Assert.Equal("mine", SaveLoadManager.GetSlotInfo("M0"));
        Assert.Equal(new DateTime(long.Parse(Meta("A0").GetProperty("date").GetString())).ToString(), SaveLoadManager.GetSlotInfo("A0"));
        Assert.Equal("Episode 1, day 1", SaveLoadManager.GetSlotInfo("E1D1"));
        Assert.Equal("", SaveLoadManager.GetSlotInfo("A3"));
        Assert.Equal("day", SaveLoadManager.GetSlotIcon("A0").name);
        Assert.Equal("default", SaveLoadManager.GetSlotIcon("A3").name);
        // The Custom save into E3D17B was the last one made.
        Assert.Equal("E3D17B", SaveLoadManager.GetLastSavedSlot());
        Assert.True(SaveLoadManager.CanLoad("A0"));
        // Loading E3D17B is refused in this test, where chapter 3 was never bought.
        Assert.False(SaveLoadManager.CanLoad("E3D17B"));
        Assert.Equal(3, SaveLoadManager.GetEpisodeNum("E3D17B"));
        Assert.Equal("Day01", SaveLoadManager.GetSceneName("M0"));
        Assert.Equal("", SaveLoadManager.GetSceneName("M3"));
        // GetArc is private, so it is reached by reflection. It maps E1D1 to 0, E2D11 to 1, E3D17B
        // to 2, E3D20G to 3 and E4D00 to 4, and the auto slot A0 to -1.
        var arc = typeof(SaveLoadManager).GetMethod("GetArc", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Equal(new object[] { 0, 1, 2, 3, 4, -1 }, new[] { "E1D1", "E2D11", "E3D17B", "E3D20G", "E4D00", "A0" }.Select(id => arc.Invoke(null, new object[] { id })));
        // ClearSlot removes both the slot file and its saves.meta entry.
        SaveLoadManager.ClearSlot("A0");
        Assert.False(File.Exists(SaveLoadManager.GetFilePath("A0")));
        Assert.Equal("", SaveLoadManager.GetSceneName("A0"));
        Assert.False(Json(Path.Combine(Application.persistentDataPath, "saves.meta")).TryGetProperty("A0", out _));
    }

    [Fact]
    public void OldSavesImportIntoTheirSlotsWithTheSceneOfTheirScriptId()
    {
        Story();
        var flags = new List<string> { "route_garry_v1" };
        // Imports into slot index 2 with true, which lands in A2. The date string is read day
        // first, then month, then a two-digit year, and stored as ticks. The imported save carries
        // the global value 3 and the "_icon_any_save" icon.
        SaveLoadManager.ImportOldSave(new GameSaveLoad.OldSaveData { Episode = 1, ScriptId = 1001, Flags = flags }, "old", "05/03/19 14:02:07", true, 2);
        // With false, indexes 0 and 1 land in M0 and M1, each scene chosen by ScriptId. The import
        // with an empty date writes no M2.
        SaveLoadManager.ImportOldSave(new GameSaveLoad.OldSaveData { Episode = 2, ScriptId = 60001 }, "", "01/01/20 00:00:00", false, 0);
        SaveLoadManager.ImportOldSave(new GameSaveLoad.OldSaveData { Episode = 2, ScriptId = 5 }, "", "01/01/20 00:00:00", false, 1);
        SaveLoadManager.ImportOldSave(new GameSaveLoad.OldSaveData { Episode = 1, ScriptId = 1 }, "", "", false, 2);

        Assert.Equal("Day02", Slot("A2").GetProperty("scene").GetString());
        Assert.Equal(3, Slot("A2").GetProperty("variables").GetProperty("garry.counter").GetInt32());
        Assert.Equal("_icon_any_save", Meta("A2").GetProperty("icon").GetString());
        Assert.Equal(new DateTime(2019, 3, 5, 14, 2, 7).Ticks.ToString(), Meta("A2").GetProperty("date").GetString());
        Assert.Equal("old", Meta("A2").GetProperty("name").GetString());
        Assert.Equal("Day15_1", Slot("M0").GetProperty("scene").GetString());
        Assert.Equal("Day11_1", Slot("M1").GetProperty("scene").GetString());
        Assert.False(File.Exists(SaveLoadManager.GetFilePath("M2")));

        // ClearOldSaves deletes the old save file but leaves imported slot files in place.
        var old = Path.Combine(Application.persistentDataPath, "save1.sav");
        File.WriteAllText(old, "");
        SaveLoadManager.ClearOldSaves();
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(SaveLoadManager.GetFilePath("M0")));
    }

    [Fact]
    public void ADuplicateSaveableIdIsLoggedWithItsPathAndRefused()
    {
        Story();
        var copy = new GameObject("Copy");
        // Same parent and same ID as the door, so registering saveable objects meets the ID twice.
        copy.transform.SetParent(_door.transform.parent);
        copy.AddComponent<SaveableObject>().ID = "door";
        Assert.Throws<ArgumentException>(() => SaveLoadManager.RegisterObjects());
        // Either object's hierarchy path may be the one logged, depending on which is registered
        // second.
        Assert.Contains(_log, l => l == "Room/Copy" || l == "Room/Door");
    }
}
