/*
 * Saves game state to one JSON file per slot under the persistent data path, and keeps a shared
 * saves.meta index holding each slot's icon, save time, name and scene. A snapshot gathers the
 * active scene, the last executed Fungus command id, VariablesManager data, the variables of the
 * flowchart named "Flowchart", and the state of each registered SaveableObject. SaveToSlot writes
 * either a pending snapshot or a fresh one, then updates the index. Loading checks DLC status,
 * reads the slot file, stops the flowchart and hands two callbacks to the loading layer, which
 * restore state and resume at the saved command. Older-format saves are converted by mapping their
 * script id to a scene through range tables built in Initialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fungus;
using OldSaves;
using PNetJson;
using GalveLia;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveLoadManager : BaseManager<SaveLoadManager>
{
    /// <summary>
    /// Slot index loaded from and written back to saves.meta. It maps each slot id to an object
    /// with "icon", "date", "name" and "scene" string fields. "date" holds DateTime ticks as text,
    /// so slots are ordered by parsing it as a long.
    /// </summary>
    private static JSONObject _savesMeta;

    public Sprite[] Icons;
    public Sprite DefaultIcon;

    /// <summary>
    /// Name of a sprite in Icons, or of DefaultIcon. It is stored in a slot's meta on each
    /// SaveToSlot.
    /// </summary>
    private static string _currentIcon;

    public const int SlotsCount = 40;

    /// <summary>
    /// Fungus ItemId of the command to resume from on load. It starts at 0, which SetLastCommand
    /// treats as "not yet set".
    /// </summary>
    private int _lastExecutedCommand;

    /// <summary>
    /// The first character of each id selects its kind through GetSlotType: "A" is auto, "M" is
    /// manual and "E" is episode. GetArc also reads fixed character positions of the "E" ids.
    /// </summary>
    public static string[] Slots = new[]
    {
        //Auto
        "A0", 
        "A1", 
        "A2", 
        "A3",
        //Manual
        "M0", 
        "M1", 
        "M2", 
        "M3",
        //Episode quick save
        "E1D1",
        "E1D2",
        "E1D3",
        "E1D4",
        "E1D5",
        "E1D6",
        "E1D7",
        "E1D8",
        "E1D9",
        "E1D10",
        "E1D11",
        "E2D11",
        "E2D12",
        "E2D13",
        "E2D13_1",
        "E2D14",
        "E2D15",
        "E2D15_1",
        "E2D16",
        "E2D17",
        "E3D17B",
        "E3D18B",
        "E3D18B1",
        "E3D19B",
        "E3D20B",
        "E3D21B",
        "E3D22B",
        "E3D22B1",
        "E3D17G",
        "E3D18G",
        "E3D19G",
        "E3D20G",
        "E4D00",
    };

    public static string CurrentIcon
    {
        get { return _currentIcon; }
        // Only names found among Icons are kept. Any other value, including one not in the array,
        // stores DefaultIcon's name instead.
        set
        {
            var icon = Instance.Icons.Where(s => s.name == value).FirstOrDefault();
            if (icon != null)
                _currentIcon = value;
            else
                _currentIcon = Instance.DefaultIcon.name;
        }
    }

    /// <summary>
    /// Pending snapshot. While it is non-null, SaveToSlot writes it instead of building one from
    /// the current state. MakeSnapshot and ImportOldSave set it, and ClearSnapshot resets it.
    /// </summary>
    private PNetJson.JSONValue Snapshot;

    /// <summary>
    /// Registry keyed by SaveableObject.ID. RegisterObjects fills it. GetSnapshot reads each
    /// entry's state from it, and ApplyLoadedScene looks saved ids up in it.
    /// </summary>
    private Dictionary<string, SaveableObject> _objects = new Dictionary<string, SaveableObject>();

    /// <summary>
    /// Resets the current icon to the default, reloads the slot index from disk and rebuilds the
    /// old-save range tables. GetLastSavedSlot also calls this, so that call resets the icon as
    /// well.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        _currentIcon = Instance.DefaultIcon.name;

        Instance.LoadMeta();

        InitializeOldIds();
    }

    /// <summary>
    /// A missing file yields an empty index, so a fresh install starts with no slots.
    /// </summary>
    private void LoadMeta()
    {
        string metaPath = Path.Combine(Application.persistentDataPath, "saves.meta");

        if (File.Exists(metaPath))
        {
            _savesMeta = (JSONObject)JSONObject.Parse(File.ReadAllText(metaPath));
        }
        else
        {
            _savesMeta = new JSONObject();
        }
    }

    /// <summary>
    /// Rewrites the whole index file from memory each time. Every change to _savesMeta is followed
    /// by this call.
    /// </summary>
    private static void SaveMeta()
    {
        string metaPath = Path.Combine(Application.persistentDataPath, "saves.meta");
        File.WriteAllText(metaPath, _savesMeta.ToString());
    }

    /// <summary>
    /// Reads an episode id by fixed character positions: index 1 is the episode digit, and for
    /// episode 3 index 5 is the branch letter. For example, "E1D10" gives '1' and returns 0.
    /// "E3D18B1" gives '3', then id[5] is 'B', so it returns 2. "E3D20G" returns 3, and "E4D00"
    /// returns 4. Unmatched characters return -1.
    /// </summary>
    internal static int GetArc(string id)
    {
        switch (id[1])
        {
            case '1':
                return 0;
            case '2':
                return 1;
            case '3':
                switch (id[5])
                {
                    case 'B':
                        return 2;
                    case 'G':
                        return 3;
                    default:
                        return -1;
                }
            case '4':
                return 4;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Clears the registry and refills it from SaveableObject.GetSaveableObjects(). If an ID is
    /// already present, the object's path is logged before the Add.
    /// </summary>
    public static void RegisterObjects()
    {
        Instance._objects.Clear();
        foreach (SaveableObject item in SaveableObject.GetSaveableObjects())
        {
            if (Instance._objects.ContainsKey(item.ID))
            {
                Debug.LogError(item.GetPath());
            }
            Instance._objects.Add(item.ID, item);
        }
    }

    /// <summary>
    /// Returns null for an unregistered id instead of throwing.
    /// </summary>
    public static SaveableObject GetObjectById(string id)
    {
        if (Instance._objects.ContainsKey(id))
            return Instance._objects[id];
        return null;
    }

    /// <summary>
    /// Menu commands are never recorded. With rewrite false, the id is only taken while the field
    /// still holds 0, so the first command recorded is kept.
    /// </summary>
    public static void SetLastCommand(Command com, bool rewrite = true)
    {
        if (com is Menu)
            return;

        if (Instance._lastExecutedCommand == 0 || rewrite)
            Instance._lastExecutedCommand = com.ItemId;
    }

    /// <summary>
    /// Picks the auto slot by how many "A" entries the index holds. With 0 to 3 entries it writes
    /// A0, A1, A2 or A3 in turn. With four or more, it overwrites the entry with the smallest
    /// "date". For example, if A2 holds the earliest ticks, sortedSaves[0] is A2 and A2 is
    /// overwritten.
    /// </summary>
    public static void SaveToAutoSlot()
    {
        var autoSaves = new List<KeyValuePair<string, JSONValue>>(_savesMeta.Where(m => GetSlotType(m.Key) == "A"));

        var sortedSaves = new List<KeyValuePair<string, JSONValue>>(autoSaves.OrderBy(m => long.Parse(m.Value["date"])));

        var saveSlots = new List<string>(sortedSaves.Select(m => m.Key));
        
        switch (saveSlots.Count)
        {
            case 0:
                SaveToSlot("A0");
                break;
            case 1:
                SaveToSlot("A1");
                break;
            case 2:
                SaveToSlot("A2");
                break;
            case 3:
                SaveToSlot("A3");
                break;
            default:
                SaveToSlot(saveSlots[0]);
                break;
        }
    }

    /// <summary>
    /// Writes the slot file first, then creates the meta entry with blank fields if it is missing,
    /// fills it and persists the index. If no snapshot can be built (no "Flowchart" flowchart), it
    /// returns before touching the file or the index.
    /// </summary>
    public static void SaveToSlot(string slot, string name = "")
    {
        var snapshot = (Instance.Snapshot == null) ? GetSnapshot() : Instance.Snapshot;

        if (snapshot == null)
            return;

        Instance.Save(slot, snapshot);

        /*for slot meta info*/

        if(!_savesMeta.ContainsKey(slot))
        {
            _savesMeta.Add(slot, new JSONObject()
            {
                new JOPair("icon", string.Empty),
                new JOPair("date", "0"),
                new JOPair("name", string.Empty),
                new JOPair("scene", string.Empty)
            });
        }
        

        _savesMeta[slot]["icon"].Str = CurrentIcon;
        // Current local time in ticks. The ordering in SaveToAutoSlot and GetLastSavedSlot and the
        // display in GetSlotInfo all parse this value.
        _savesMeta[slot]["date"].Str = DateTime.Now.Ticks.ToString();
        _savesMeta[slot]["name"].Str = name;
        _savesMeta[slot]["scene"].Str = SceneManager.GetActiveScene().name;

        SaveMeta();
    }

    /// <summary>
    /// Returns null when no flowchart is named "Flowchart", which makes SaveToSlot skip the save.
    /// last_command here is the real command id, so a load resumes at that command.
    /// </summary>
    private static PNetJson.JSONValue GetSnapshot()
    {
        var fungusFlowchart = Flowchart.CachedFlowcharts.Where(f => f.name == "Flowchart").FirstOrDefault();
        if (fungusFlowchart == null)
            return null;

        var saveObjs = Instance._objects; 

        return new JSONObject
        {
            new JOPair("scene", SceneManager.GetActiveScene().name),
            new JOPair("last_command", Instance._lastExecutedCommand),
            new JOPair("variables", VariablesManager.Instance.GetJsonData()),
            new JOPair("fungus_variables", new JSONObject(fungusFlowchart.Variables.Select(GetPairFromFungVar))),
            new JOPair("objects", new JSONObject(saveObjs.Select(o => new JOPair(o.Key.ToString(), o.Value.GetState()))))
        };
    }

    /// <summary>
    /// Builds the same five keys as the overload without arguments, but last_command is -1 and
    /// fungus_variables is empty, so BeginLoadedScene takes the SceneLoaded path instead of
    /// resuming a command. A null or empty sceneName falls back to the active scene. Object states
    /// are included only when saveObjects is true.
    /// </summary>
    private static PNetJson.JSONValue GetSnapshot(string sceneName, bool saveObjects)
    {
        var fungusFlowchart = Flowchart.CachedFlowcharts.Where(f => f.name == "Flowchart").FirstOrDefault();
        if (fungusFlowchart == null)
            return null;

        var ls = new List<PNetJson.JOPair>();
        
        sceneName = string.IsNullOrEmpty(sceneName) ? SceneManager.GetActiveScene().name : sceneName;

        ls.Add(new JOPair("scene", sceneName));
        ls.Add(new JOPair("last_command", -1.0));
        ls.Add(new JOPair("variables", VariablesManager.Instance.GetJsonData()));
        ls.Add(new JOPair("fungus_variables", new JSONObject()));
        if (saveObjects)
        {
            var saveObjs = Instance._objects;
            ls.Add(new JOPair("objects", new JSONObject(saveObjs.Select(o => new JOPair(o.Key.ToString(), o.Value.GetState())))));
        }
        else ls.Add(new JOPair("objects", new JSONObject()));

        return new JSONObject(ls);
    }

    public static void ClearOldSaves()
    {
        OldSaves.GameSaveLoad.Clear();
    }

    /// <summary>
    /// Converts one old save into a new slot: "A" or "M" followed by oldSlot, so an auto save with
    /// oldSlot 2 becomes "A2". An empty time skips the import. The scene lookup runs before that
    /// check.
    /// </summary>
    public static void ImportOldSave(OldSaves.GameSaveLoad.OldSaveData data, string name, string time, bool auto, int oldSlot)
    {
        string scene = GetSceneFromOld(data);

        if (time == string.Empty)
            return;

        var slot = (auto ? "A" : "M") + oldSlot;

        // Stored as the pending snapshot so that SaveToSlot writes it instead of the live game
        // state. ClearSnapshot at the end removes it again.
        Instance.Snapshot = new JSONObject
        {
            new JOPair("scene", scene),
            new JOPair("last_command", -1.0),
            new JOPair("variables", GetVariablesFromOld(data.Flags, data.Episode)),
            new JOPair("fungus_variables", new JSONObject()),
            new JOPair("objects", new JSONObject()),
        };
        
        SaveToSlot(slot);

        // time is expected as "day/month/two-digit year hour:minute:second". The year gets 2000
        // added. The resulting ticks replace the save time that SaveToSlot just wrote, so old
        // saves sort by their original time.
        string[] values = time.Split(' ');
        string[] date = values[0].Split('/');
        string[] times = values[1].Split(':');


        // Overwrites the icon, name and scene that SaveToSlot set from the current session, using
        // values from the old save instead.
        _savesMeta[slot]["icon"].Str = "_icon_any_save";
        _savesMeta[slot]["date"].Str = (new DateTime(2000 + int.Parse(date[2]), int.Parse(date[1]), int.Parse(date[0]), int.Parse(times[0]), int.Parse(times[1]), int.Parse(times[2]))).Ticks.ToString();
        _savesMeta[slot]["name"].Str = name;
        _savesMeta[slot]["scene"].Str = scene;

        SaveMeta();

        ClearSnapshot();
    }

    /* Dictionary<Episode, Dictionary<Scene, array of ranges: cant use KeyValuePare as Key type since its not serializable>> */
    static Dictionary<string, List<int[]>> oldIds1, oldIds2;

    /* too lazy to actually serialize it manually. but at least it will only run one time on load */
    private static void InitializeOldIds()
    {
        // Each table maps a scene name to a list of inclusive [low, high] script id ranges.
        // oldIds1 serves episode 1 saves and oldIds2 serves all others. GetSceneFromOld scans
        // them.
        oldIds1 = new Dictionary<string, List<int[]>>();
        oldIds2 = new Dictionary<string, List<int[]>>();

        oldIds1.Add("Day01", //E1D1
            new List<int[]>() 
            {
                new [] {1, 45},
                new [] {47, 58}, 
                new [] {60, 106},
                new [] {201, 203},
            });
        
        oldIds1.Add("Day02", //E1D2
            new List<int[]>() 
            {
                new [] {1000, 1008},
                new [] {1010, 1058},
                new [] {1060, 1100},
                new [] {1102, 1108},
                new [] {1110, 1180},
                new [] {1200, 1204}, 
            });
        
        oldIds1.Add("Day03", //E1D3
            new List<int[]>()
            {
                new[] {1181, 1181},
                new[] {1999, 2252},
                new[] {2900, 2900},
            });
        
        oldIds1.Add("Day04", //E1D4
            new List<int[]>()
            {
                new[] {3000, 3045},
                new[] {3047, 3159},
                new[] {3161, 3260},
                new[] {3900, 3913},
                new[] {3999, 3999},
            });
        
        oldIds1.Add("Day05", //E1D5
            new List<int[]>()
            {
                new[] {4000, 4132},
                new[] {4150, 4157},
                new[] {4159, 4178},
                new[] {4180, 4229},
                new[] {4231, 4292},
                new[] {4294, 4350},
                new[] {4352, 4358},
                new[] {4360, 4362},
                new[] {4364, 4371},
                new[] {4374, 4376},
                new[] {4400, 4433},
                new[] {4500, 4506},
                new[] {4600, 4600},
                new[] {4900, 4900},
            });
        
        oldIds1.Add("Day06", //E1D6
            new List<int[]>()
            {
                new[] {5000, 5139},
                new[] {5143, 5158},
                new[] {5501, 5505},
            });

        oldIds1.Add("Day07", //E1D7
            new List<int[]>()
            {
                new[] {6000, 6087},
                new[] {6094, 6155},
                new[] {6157, 6176},
                new[] {6300, 6301},
                new[] {6303, 6324},
                new[] {6500, 6503},
                new[] {6506, 6506},
                new[] {6509, 6509},
                new[] {6610, 6610},
            });
        
        oldIds1.Add("Day08", //E1D8
            new List<int[]>()
            {
                new[] {7000, 7027},
                new[] {7029, 7189},
                new[] {7191, 7196},
                new[] {7198, 7223},
                new[] {7500, 7511},
                new[] {7900, 7900},
            });
        
        oldIds1.Add("Day09", //E1D9
            new List<int[]>()
            {
                new[] { 8000, 8023 },
                new[] { 8026, 8051 },
                new[] { 8053, 8184}
            });
        
        oldIds1.Add("Day10", //E1D10
            new List<int[]>()
            {
                new[] { 9000, 9105 },
                new[] { 9107, 9154 },
                new[] { 9159, 9411 },
                new[] { 9450, 9450 },
                new[] { 9500, 9507 },
                new[] { 9535, 9551 },
                new[] { 9600, 9602 },
                new[] { 9604, 9605 },
                new[] { 9607, 9608 },
                new[] { 9639, 9639 },
                new[] { 9700, 9700 },
                new[] { 9704, 9705 },
                new[] { 9739, 9739 },
                new[] { 9750, 9750 }
            });

        oldIds1.Add("Day11_0", //E1D11
            new List<int[]>()
            {
                new[] { 10001, 10013 },
                new[] { 10015, 10020 },
                new[] { 10022, 10157 },
                new[] { 10159, 10160 },
                new[] { 10162, 10244 },
                new[] { 10246, 10247 },
                new[] { 10300, 10313 },
                new[] { 10400, 10400 },
                new[] { 10406, 10406 },
                new[] { 10999, 11002 }
            });


        oldIds2.Add("Day11_1", //E2D11
            new List<int[]>()
            {
                new[] {1, 218},
                new[] {220, 240},
                new[] {242, 242},
                new[] {244, 267},
                new[] {411, 411},
                new[] {1001, 1001 },
                new[] {1971, 1971 },
                new[] {2181, 2181 },
                new[] {2621, 2621 }
            });
        
        oldIds2.Add("Day12", //E2D12
            new List<int[]>()
            {
                new[] {10000, 10093},
                new[] {10095, 10240},
            });

        oldIds2.Add("Day13",
            new List<int[]>()
            {
                new[] { 20000, 20336 }
            });

        oldIds2.Add("Day13_1" //E2D13_1
            ,
            new List<int[]>()
            {
                new[] { 30000, 30204 }
            });
        
        oldIds2.Add("Day14", //E2D14
            new List<int[]>()
            {
                new[] { 40000, 40240 },
                new[] { 40242, 40416 },
                new[] { 40424, 40707 },
                new[] { 402771, 402771 },
                new[] { 402821, 402822 },
                new[] { 402881, 402888 },
                new[] { 402891, 402893 },
                new[] { 404051, 404051 },
                new[] { 406491, 406498 },
            });

        oldIds2.Add("Day15", //E2D15
            new List<int[]>()
            {
                new [] {50000, 50655 },
                new [] {50657, 50683 },
                new [] {50685, 51089 },
                new [] {51100, 51100 },
                new [] {500011, 500011 },
                new [] {500991, 500991 },
                new [] {503601, 503601 },
                new [] {503991, 503991 },
                new [] {504161, 504161 },
                new [] {504163, 504165 },
                new [] {504931, 504931 },
                new [] {504941, 504941 },
                new [] {505421, 505421 },
                new [] {506851, 506851 },
                new [] {506861, 506861 },
                new [] {507461, 507461 },
                new [] {507491, 507491 },
                new [] {507551, 507551 },
                new [] {507601, 507601 },
                new [] {507661, 507661 },
                new [] {507791, 507791 },
                new [] {507921, 507921 },
                new [] {507931, 507931 },
                new [] {508421, 508421 },
                new [] {509081, 509083 },
                new [] {509091, 509091 },
                new [] {509101, 509101 },
                new [] {509111, 509111 },
                new [] {509831, 509831 },
            });

        oldIds2.Add("Day15_1", //E2D15_1
            new List<int[]>()
            {
                new [] {60000, 60282 },
                new [] {600691, 600691 },
                new [] {601681, 601681 },
                new [] {602541, 602541 },
            });

        oldIds2.Add("Day16", //E2D16
            new List<int[]>()
            {
                new [] { 70000, 70336 },
                new [] { 700231, 700231 },
                new [] { 701441, 701441 },
            });
        
        oldIds2.Add("Day17", //E2D17
            new List<int[]>()
            {
                new []{80000, 81058},
                new []{100007, 100010},
                new []{110008, 110008},
                new []{802181, 802181},
                new []{802681, 802681},
                new []{802821, 802821},
                new []{806091, 806091},
                new []{806191, 806191},
                new []{806271, 806271},
                new []{806341, 806341},
                new []{806421, 806421},
                new []{806511, 806511},
                new []{806571, 806571},
                new []{806761, 806762},
                new []{809991, 809991},
                new []{810581, 810581},
            });
    }

    /// <summary>
    /// Returns the first scene whose range contains ScriptId, checking both ends inclusively. For
    /// example, episode 1 with ScriptId 1181 falls in Day03's {1181, 1181}. A ScriptId outside
    /// every range falls back to "Day01" for episode 1 and to "Day11_1" otherwise.
    /// </summary>
    private static string GetSceneFromOld(OldSaves.GameSaveLoad.OldSaveData data)
    {
        var dict = data.Episode == 1 ? oldIds1 : oldIds2; 

        foreach (var scene in dict)
        {
            foreach (var range in scene.Value)
            {
                if(data.ScriptId >= range[0] && data.ScriptId <= range[1])
                {
                    return scene.Key;
                }
            }
        }
        return data.Episode == 1 ? "Day01" : "Day11_1";
    }

    private static PNetJson.JSONValue GetVariablesFromOld(List<string> oldFlags, int ep)
    {
        return VariablesManager.Instance.GetOldJsonData(oldFlags, ep);
    }


    /// <summary>
    /// Dispatches on the runtime type name. Boolean, float, integer and string variables keep their
    /// values. Any other variable type is stored as the string "unknown".
    /// </summary>
    private static JOPair GetPairFromFungVar(Fungus.Variable v)
    {
        switch (v.GetType().Name)
        {
            case "BooleanVariable":
                return new JOPair(v.Key, ((BooleanVariable)v).Value);
            case "FloatVariable":
                return new JOPair(v.Key, ((FloatVariable)v).Value);
           case "IntegerVariable":
                return new JOPair(v.Key, ((IntegerVariable)v).Value);
           case "StringVariable":
                return new JOPair(v.Key, ((StringVariable)v).Value);
           default:
                return new JOPair(v.Key, "unknown");
        }
    }

    /// <summary>
    /// A slot counts as loadable only when the DLC status of the episode for its saved scene is
    /// Locked or Installed. LoadFromSlot repeats the same check.
    /// </summary>
    public static bool CanLoad(string slot)
    {
        string scenename = GetSceneName(slot);
        int episodeNum = AssetBundleManager.EpisodeByScene(scenename);

        var status = DLCManager.GetStatus(episodeNum);

        return status == DLCStatus.Locked || status == DLCStatus.Installed;
    }

    /// <summary>
    /// Steps run in this order: the status check, reading the file, stopping all flowchart blocks
    /// so the current story stops running, and removing the dialog layer. Then the loading layer
    /// receives the saved scene name, ApplyLoadedScene and BeginLoadedScene.
    /// </summary>
    public static void LoadFromSlot(string slot)
    {
        string scenename = GetSceneName(slot);
        int episodeNum = AssetBundleManager.EpisodeByScene(scenename);

        var status = DLCManager.GetStatus(episodeNum);

        if (status != DLCStatus.Locked && status != DLCStatus.Installed)
            return;

        var json = Instance.Load(slot);

        var fungusFlowchart = Flowchart.CachedFlowcharts.Where(f => f.name == "Flowchart").FirstOrDefault();


        if (fungusFlowchart != null)
            fungusFlowchart.StopAllBlocks();

        var dlg = LayersManager.GetLayer<DialogsLayer>();
        LayersManager.Pop(dlg);
        LayersManager.DestroyLayer(dlg);

        LayersManager.GetLayer<LoadingLayer>().Instantiate(json["scene"],
                                              () => ApplyLoadedScene(json),
                                              () => BeginLoadedScene(json));
    }

    internal static void ClearSnapshot()
    {
        Instance.Snapshot = null;
    }

    /// <summary>
    /// Freezes the current state, so a later SaveToSlot writes this state rather than the state at
    /// save time.
    /// </summary>
    internal static void MakeSnapshot()
    {
        Instance.Snapshot = GetSnapshot();
    }

    internal static void MakeSnapshot(string sceneName, bool saveObjects)
    {
        Instance.Snapshot = GetSnapshot(sceneName, saveObjects);
    }

    /// <summary>
    /// Restores registered objects first, then VariablesManager data, then flowchart variables.
    /// Saved object ids are looked up in _objects, so any id RegisterObjects has not registered is
    /// logged and skipped.
    /// </summary>
    private static void ApplyLoadedScene(PNetJson.JSONValue json)
    {
        foreach (var objectId in (json["objects"].Obj.Keys))
        {
            if (!Instance._objects.ContainsKey(objectId))
            {
                Debug.LogErrorFormat("key '{0}' does not present in save", objectId);
                continue;
            }

            Instance._objects[objectId].SetState(json["objects"][objectId]);
        }

        VariablesManager.Instance.SetJsonData(json["variables"], true);

        var fungusFlowchart = Flowchart.CachedFlowcharts.Where(f => f.name == "Flowchart").FirstOrDefault();
        if (fungusFlowchart != null)
        {
            foreach (var v in fungusFlowchart.Variables)
            {
                // Only variables present in both the flowchart and the save are assigned. If the
                // lookup yields null, the variable keeps its current value.
                var value = json["fungus_variables"][v.Key];
                if (value != null)
                {
                    switch (value.Type)
                    {
                        case PNetJson.JSONValueType.Boolean:
                            ((BooleanVariable)v).Value = value;
                            break;
                        case PNetJson.JSONValueType.String:
                            ((StringVariable)v).Value = value;
                            break;
                        // JSON numbers do not tell float from int, so the variable's own type
                        // decides which Value receives the number.
                        case PNetJson.JSONValueType.Number:
                            if (v is FloatVariable)
                                ((FloatVariable)v).Value = value;
                            if (v is IntegerVariable)
                                ((IntegerVariable)v).Value = value;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A last_command of -1 (from imports and the argument-taking snapshot) fires the flowchart's
    /// SceneLoaded component. Otherwise the code searches every command in every block for the
    /// saved ItemId, records it as the last command and runs its block from there.
    /// </summary>
    private static void BeginLoadedScene(PNetJson.JSONValue json)
    {
        var fungusFlowchart = Flowchart.CachedFlowcharts.Where(f => f.name == "Flowchart").FirstOrDefault();
        if (fungusFlowchart == null)
            return;

        int cmdId = json["last_command"];
        if (cmdId == -1)
        {
            fungusFlowchart.GetComponent<SceneLoaded>().Invoke();
        }
        else
        {
            var blocks = fungusFlowchart.GetComponents<Block>();
            foreach (var b in blocks)
            {
                foreach (var c in b.CommandList)
                    if (c.ItemId == cmdId)
                    {
                        SetLastCommand(c);
                        // For an AutoSaveCmd, execution starts one index later, so the save
                        // command itself is not run again on resume.
                        fungusFlowchart.ExecuteBlock(b, c.CommandIndex + (c.GetType() == typeof(AutoSaveCmd) ? 1 : 0));
                    }
            }
        }

        // Fades the camera to 0 over half a second and shows the cursor, whichever branch ran
        // above.
        FungusManager.Instance.CameraManager.Fade(0, .5f);

        GraphicsManager.CursorVisible = true;
    }

    /// <summary>
    /// Deletes the slot file if it exists, drops the slot's index entry and rewrites saves.meta.
    /// </summary>
    public static void ClearSlot(string slot)
    {
        print(GetFilePath(slot));
        if (File.Exists(GetFilePath(slot)))
            File.Delete(GetFilePath(slot));
        _savesMeta.Remove(slot);
        SaveMeta();
    }

    /// <summary>
    /// Re-runs Initialize so the index is read from disk, then returns the slot with the largest
    /// "date" ticks. It returns null when the index is empty.
    /// </summary>
    public static string GetLastSavedSlot()
    {
        Instance.Initialize();

        if (_savesMeta.Count == 0)
            return null;

        var slots = _savesMeta.OrderByDescending(s => long.Parse(s.Value["date"])).ToArray();
        return slots.FirstOrDefault().Key;
    }

    /// <summary>
    /// Falls back to DefaultIcon when the slot has no index entry or its stored icon name matches
    /// no sprite in Icons.
    /// </summary>
    public static Sprite GetSlotIcon(string slot)
    {
        Sprite defaultSprite = Instance.DefaultIcon;

        if (_savesMeta.ContainsKey(slot))
        {
            var iconid = _savesMeta[slot]["icon"];

            var icon = Instance.Icons.Where(s => s.name == (string)iconid).FirstOrDefault();
            if (icon != null)
                defaultSprite = icon;
        }
        
        return defaultSprite;
    }

    /// <summary>
    /// First character of the id, for example "M" for "M3".
    /// </summary>
    public static string GetSlotType(string slot)
    {
        return slot[0].ToString();
    }

    /// <summary>
    /// An auto slot shows its save time formatted by DateTime.ToString. A manual slot shows its
    /// stored name. An episode slot always shows localized text, even without an index entry: for
    /// example, "E2D13_1" uses key "menu.saves.e2d13_1". Any other case returns an empty string.
    /// </summary>
    public static string GetSlotInfo(string slot)
    {
        switch (GetSlotType(slot))
        {
            case "A":
                if (_savesMeta.ContainsKey(slot))
                {
                    return new DateTime(long.Parse(_savesMeta[slot]["date"])).ToString();
                }
                break;
            case "M":
                if (_savesMeta.ContainsKey(slot))
                {
                    return _savesMeta[slot]["name"];
                }
                break;
            case "E":
                return OwlLocalization.GetLocalizedText("menu.saves." + slot.ToLower());
        }

        return string.Empty;
    }

    /// <summary>
    /// For example, "M2" maps to slot_M2.odl in the persistent data path.
    /// </summary>
    public static string GetFilePath(string slot)
    {
        return Path.Combine(Application.persistentDataPath, "slot_" + slot + ".odl");
    }

    /// <summary>
    /// Reads and parses the whole slot file just to get "scene", and only when the index lists the
    /// slot. Otherwise it returns an empty string.
    /// </summary>
    public static string GetSceneName(string slot)
    {
        if (_savesMeta.ContainsKey(slot))
        {
            var json = Instance.Load(slot);

            return json["scene"];
        }
        return string.Empty;
    }

    public static int GetEpisodeNum(string slot)
    {
        var scenename = GetSceneName(slot);
        return AssetBundleManager.EpisodeByScene(scenename);
    }

    #region File reading routine

    /// <summary>
    /// Writes the complete JSON text, replacing any earlier file for the slot.
    /// </summary>
    private void Save(string slot, JSONValue save)
    {
        File.WriteAllText(GetFilePath(slot), save.ToString());
    }

    /// <summary>
    /// Parses the whole slot file. File.ReadAllText throws if the file is absent.
    /// </summary>
    private JSONValue Load(string slot)
    {
        return PNetJson.JSONValue.Parse(File.ReadAllText(GetFilePath(slot)));
    }

    #endregion
}
