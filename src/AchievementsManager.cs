using System;
using System.Linq;

/// <summary>
/// Unlocks achievements through SteamAchievementsManager, which keeps them on the platform.
/// </summary>
public class AchievementsManager : BaseManager<AchievementsManager>
{
    private SteamAchievementsManager Storage
    {
        get { return SteamAchievementsManager.Instance; }
    }

    protected override void Initialize()
    {
        base.Initialize();

        Storage.LoadModels();
    }

    public void Unlock(Action callback, string id)
    {
        Storage.SetModel(id, true);
        callback();
    }

    /// <summary>
    /// Unlocks each whole-episode achievement whose episode's other achievements are all held.
    /// </summary>
    public void CheckEpisodesAchievements(Action callback)
    {
        var pending = Storage.QueryModels(m => m.WholeEpisode && !Storage.HasModel(m.name)).ToList();
        foreach (var episodeAchievement in pending)
        {
            var needed = Storage.QueryModels(m => m.Episode == episodeAchievement.Episode && !m.WholeEpisode);
            if (needed.All(m => Storage.HasModel(m.name)))
                Storage.SetModel(episodeAchievement.name, true);
        }
        callback();
    }
}
