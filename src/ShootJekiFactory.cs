/*
 * Links each target to the minigame and this factory and resets its fall offset before the base
 * factory starts.
 */
using UnityEngine;

public class ShootJekiFactory : ShootTargetFactory
{
    public RunningTarget[] Targets;
    
    public override void SetShootMinigame(ShootMinigame minigame)
    {
        foreach (var target in Targets)
        {
            target.Minigame = minigame;
            target.Factory = this;
            target.Clear();
        }
        base.SetShootMinigame(minigame);
    }

    public override void Stop()
    {
        base.Stop();
    }
}
