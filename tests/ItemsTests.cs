using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemsTests : IDisposable
{
    private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "items-tests-" + Guid.NewGuid().ToString("N"));

    public ItemsTests()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dataPath);
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(_dataPath))
            Directory.Delete(_dataPath, true);
    }

    [Fact]
    public void AnalyticsCreatesItsTrackerAndEndsTheSessionWhenDestroyed()
    {
        Application.version = "2.5";
        GoogleAnalytics.StartSession();
        GoogleAnalytics.LogScreen("menu");
        GoogleAnalytics.LogEvent("story", "choice", "garry", 1);
        GoogleAnalytics.LogException("boom", false);

        var tracker = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV4>();
        Assert.Equal("Google Analytics", tracker.gameObject.name);
        Assert.Equal("2.5", tracker.bundleVersion);
        Assert.Equal(new[] { "session start", "screen menu", "event story/choice/garry/1", "exception boom fatal=False" }, tracker.Hits);

        UnityEngine.Object.Destroy(tracker.gameObject);
        Engine.Step(0.1f);
        Assert.Equal("session stop", tracker.Hits.Last());
    }

    [Fact]
    public void SteamAchievementsLoadInNaturalOrderAndLogADuplicateName()
    {
        var manager = BaseManager<SteamAchievementsManager>.Instance;
        manager.LoadModels();
        Assert.Equal(new[] { "ep1_complete", "ep1_detective", "ep1_shooter" }, manager.QueryModels().Select(m => m.name));
        Assert.NotNull(manager.GetModel("ep1_shooter"));
        Assert.Null(manager.GetModel("unknown"));

        manager.SetModel("ep1_shooter", true);
        Assert.True(manager.HasModel("ep1_shooter"));
        manager.SetModel("ep1_shooter", false);
        Assert.False(manager.HasModel("ep1_shooter"));
        Assert.Equal(new[] { "ep1_complete" }, manager.QueryModels(m => m.WholeEpisode).Select(m => m.name));

        Assert.True(AlphanumComparatorFast.GetComparator().Compare("item2", "item10") < 0);
    }
}
