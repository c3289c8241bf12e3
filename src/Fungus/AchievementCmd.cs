/*
 * Fungus command that unlocks the achievement named by AchievementID. It then has the achievements
 * manager check episode achievements.
 */
using UnityEngine;


namespace Fungus
{
    [CommandInfo("Narrative",
                 "Achievement",
                 "Give Achievement")]
    [AddComponentMenu("")]
    public class AchievementCmd : Command
    {
        public string AchievementID;
        public override void OnEnter()
        {
            base.OnEnter();
            // Continue is chained through two callbacks, so the block waits until the unlock
            // callback and then the episode-check callback have both run.
            AchievementsManager.Instance.Unlock(() => CheckEpisodeAchievements(), AchievementID);
        }

        void CheckEpisodeAchievements()
        {
            AchievementsManager.Instance.CheckEpisodesAchievements(() => Continue());
        }

        public override string GetSummary()
        {
            return this.AchievementID;
        }

        public override Color GetButtonColor()
        {
            return new Color32(235, 191, 217, 255);
        }
    }
}
