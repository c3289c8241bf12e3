/*
 * Tests the items, achievements and analytics code through its public calls and through Fungus
 * commands run by the FungusFlow helper. Each test instance gets its own temporary persistent-data
 * folder, named in an environment variable, and a reset engine; Dispose resets again and deletes
 * the folder so saved items never carry into another test. Command tests check the object returned
 * by flow.Mark for being active to show that the block went past the commands added before it.
 */
using System;
using System.IO;
using System.Linq;
using Fungus;
using UnityEngine;
using Xunit;

public class ItemsTests : IDisposable
{
    /// <summary>
    /// A new Guid per instance ("N" gives 32 hex digits, no hyphens) keeps the folders of separate
    /// tests apart.
    /// </summary>
    private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "items-tests-" + Guid.NewGuid().ToString("N"));

    public ItemsTests()
    {
        // The path is set before Engine.Reset, so the reset state and every save in the test use
        // this test's folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dataPath);
        Engine.Reset();
    }

    public void Dispose()
    {
        // Reset comes first, then the variable is cleared and the folder deleted recursively, with
        // any item files written during the test.
        Engine.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(_dataPath))
            Directory.Delete(_dataPath, true);
    }

    [Fact]
    public void AnalyticsCreatesItsTrackerAndEndsTheSessionWhenDestroyed()
    {
        // Set before StartSession, and read back below as the tracker's bundleVersion.
        Application.version = "2.5";
        GoogleAnalytics.StartSession();
        GoogleAnalytics.LogScreen("menu");
        GoogleAnalytics.LogEvent("story", "choice", "garry", 1);
        GoogleAnalytics.LogException("boom", false);

        var tracker = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV4>();
        Assert.Equal("Google Analytics", tracker.gameObject.name);
        Assert.Equal("2.5", tracker.bundleVersion);
        // Hits keep the calls in order, one entry per call, starting with the session start.
        Assert.Equal(new[] { "session start", "screen menu", "event story/choice/garry/1", "exception boom fatal=False" }, tracker.Hits);

        // Destroy takes effect on the next frame, so a step is needed before the session-stop hit
        // appears last.
        UnityEngine.Object.Destroy(tracker.gameObject);
        Engine.Step(0.1f);
        Assert.Equal("session stop", tracker.Hits.Last());
    }

    [Fact]
    public void SteamAchievementsKeepOwnershipOnThePlatform()
    {
        var manager = SteamAchievementsManager.Instance;
        // The models are loaded before any query, get, set or has call on the manager.
        manager.LoadModels();
        Assert.Equal(new[] { "ep1_complete", "ep1_detective", "ep1_shooter" }, manager.QueryModels().Select(m => m.name));
        Assert.NotNull(manager.GetModel("ep1_shooter"));
        Assert.Null(manager.GetModel("unknown"));

        manager.SetModel("ep1_shooter", true);
        Assert.True(manager.HasModel("ep1_shooter"));
        manager.SetModel("ep1_shooter", false);
        Assert.False(manager.HasModel("ep1_shooter"));
        // The WholeEpisode filter keeps only the episode-complete achievement out of the three.
        Assert.Equal(new[] { "ep1_complete" }, manager.QueryModels(m => m.WholeEpisode).Select(m => m.name));
    }

    [Fact]
    public void LoadingAchievementsSortsNamesNaturallyAndLogsADuplicateName()
    {
        // Extra model files go into a subfolder of the achievements folder beside the Resources
        // assembly, so LoadModels reads them together with the normal ones.
        var copyFolder = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources", "Models", "Achievements", "zz_copy");
        Directory.CreateDirectory(copyFolder);
        File.WriteAllText(Path.Combine(copyFolder, "ep1_shooter.json"), "{\"_episode\": 2}");
        File.WriteAllText(Path.Combine(copyFolder, "ep10_finale.json"), "{\"_episode\": 10}");
        var errors = new System.Collections.Generic.List<string>();
        // Only error-level log messages are collected, so the duplicate report can be matched
        // exactly.
        Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Error) errors.Add(condition); };
        try
        {
            var manager = SteamAchievementsManager.Instance;
            manager.LoadModels();
            Assert.Equal(new[] { "Storage(Achievement) already contains model with name - \"ep1_shooter\"!" }, errors);
            // The copy claims episode 2, but the model keeps episode 1: the first model loaded
            // under a name stays.
            Assert.Equal(1, manager.GetModel("ep1_shooter").Episode);
            // An ordinal comparison would put "ep10_finale" before "ep1_shooter" ('0' sorts before
            // '_'), so ending last shows the numbers are compared by value.
            Assert.Equal("ep10_finale", manager.QueryModels().Last().name);
        }
        finally
        {
            // Deleted even when an assertion fails, so other tests load only the three normal
            // models.
            Directory.Delete(copyFolder, true);
        }
    }
    /// <summary>
    /// Builds the panel inactive, sets its private prefab and content fields by name/value pairs,
    /// then activates it so its activation code sees both fields set.
    /// </summary>
    private static ScrollRectPanel ItemsPanel()
    {
        var prefab = new GameObject("ItemPrefab", typeof(HorizontalScrollItem));
        var panel = new GameObject("Panel");
        panel.SetActive(false);
        var scrollRectPanel = panel.AddComponent<ScrollRectPanel>();
        FungusFlow.Set(scrollRectPanel, "_itemPrefab", prefab.GetComponent<HorizontalScrollItem>(), "_content", panel.transform);
        panel.SetActive(true);
        return scrollRectPanel;
    }

    [Fact]
    public void ItemCmdGivesAndTakesAnItemThroughThePanel()
    {
        var panel = ItemsPanel();
        var flow = new FungusFlow();
        flow.Add<ItemCmd>("ItemId", "item2", "Action", ItemCmd.ActionType.Give);
        var given = flow.Mark();
        flow.Run();

        Assert.True(given.activeSelf);
        Assert.Equal("item2", panel.transform.GetChild(0).name);
        Assert.Equal(new[] { "item2" }, ItemsManager.Instance.GetModels().Select(m => m.ID));
        // GetModels(false) lists every item, owned or not, in number order: item1, item2, item10.
        Assert.Equal(new[] { "item1", "item2", "item10" }, ItemsManager.Instance.GetModels(false).Select(m => m.ID));

        // After a restart the item is still owned, read back from the file.
        Engine.Reset();
        Assert.Equal(new[] { "item2" }, ItemsManager.Instance.GetModels().Select(m => m.ID));

        // The views left after a removal stand side by side again, a new one after them.
        panel = ItemsPanel();
        flow = new FungusFlow();
        flow.Add<ItemCmd>("ItemId", "item1", "Action", ItemCmd.ActionType.Give);
        flow.Add<ItemCmd>("ItemId", "item2", "Action", ItemCmd.ActionType.Take);
        flow.Add<ItemCmd>("ItemId", "item10", "Action", ItemCmd.ActionType.Give);
        var taken = flow.Mark();
        flow.Run();
        Assert.True(taken.activeSelf);
        Assert.Equal(new[] { "item1", "item10" }, ItemsManager.Instance.GetModels().Select(m => m.ID));
        Engine.Step(0.1f);
        // After a frame the remaining views are laid out one unit apart in order, item10 moving
        // into the place after item1.
        Assert.Equal(new[] { "item1:0", "item10:1" }, Enumerable.Range(0, panel.transform.childCount)
            .Select(i => panel.transform.GetChild(i)).Select(t => t.name + ":" + t.localPosition.x));
    }

    [Fact]
    public void GivingAnOwnedItemLogsAnErrorAndGoesOn()
    {
        // Owns item1 before the command runs, so the Give below meets an item already owned.
        ItemsManager.Instance.AddItem("item1", () => { }, true);
        var errors = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Error) errors.Add(condition); };
        var flow = new FungusFlow();
        flow.Add<ItemCmd>("ItemId", "item1", "Action", ItemCmd.ActionType.Give);
        var goneOn = flow.Mark();
        flow.Run();

        Assert.True(goneOn.activeSelf);
        // The error text is matched word for word.
        Assert.Equal(new[] { "Trying to add item 'item1' which is already exists!" }, errors);
    }

    [Fact]
    public void AchievementCmdUnlocksThenChecksTheEpisodeBeforeGoingOn()
    {
        // Clears the platform's stored achievements so unlocks from other tests don't count.
        foreach (var name in new[] { "ep1_shooter", "ep1_detective", "ep1_complete" })
            Steamworks.SteamUserStats.ClearAchievement(name);
        var flow = new FungusFlow();
        flow.Add<AchievementCmd>("AchievementID", "ep1_shooter");
        var first = flow.Mark();
        flow.Run();
        var steam = SteamAchievementsManager.Instance;
        Assert.True(first.activeSelf);
        Assert.True(steam.HasModel("ep1_shooter"));
        // With only one of the episode's achievements unlocked, the episode-complete one stays
        // locked.
        Assert.False(steam.HasModel("ep1_complete"));

        flow = new FungusFlow();
        flow.Add<AchievementCmd>("AchievementID", "ep1_detective");
        var second = flow.Mark();
        flow.Run();
        Assert.True(second.activeSelf);
        // Unlocking the second one lets the command's episode check unlock the episode-complete
        // achievement.
        Assert.True(steam.HasModel("ep1_complete"));
    }
}
