/*
 * Makes the belts be tightened in array order. Only the next belt in order gets CanUse, and using
 * a different belt deactivates the one last counted. A fail releases all belts and restarts from
 * the first. The game completes when the last belt's animation ends with every belt counted.
 */
using UnityEngine;
using Fungus;

public class BeltsMinigame : MiniGameBase
{
    public AudioClip BeltSound;
    public Animator MeriamAnimator;

    public Belt[] Belts;
    private int _tightenedCount = 0;
    private Belt _lastBelt = null;
    
    private void Start()
    {
        foreach (var belt in Belts)
        {
            // Skipped before the first belt is counted, while _lastBelt is still null.
            belt.OnUse = b => {
                if (_tightenedCount > 0 && _lastBelt != b)
                    _lastBelt.Active = false;
            };
            belt.OnComplete = GoodBelt;
            belt.OnFail = ResetGame;
        }
        Belts[_tightenedCount].CanUse = true;

        // Completion waits for this belt's animation to end, not for the success itself.
        Belts[Belts.Length - 1].OnAnimationEnded = () =>
        {
            if (_tightenedCount == Belts.Length)
                OnComplete();
        };
    }

    public override void Activate()
    {
        base.Activate();
        ActiveBelts(true);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        ActiveBelts(false);
    }

    public void ActiveBelts(bool value)
    {
        foreach (var belt in Belts)
        {
            belt.Active = value;
        }
    }

    void GoodBelt(Belt belt)
    {
        // A counted belt loosened and tightened back again is not counted twice.
        if (System.Array.IndexOf(Belts, belt) != _tightenedCount)
            return;
        AudioManager.PlaySound(BeltSound);
        MeriamAnimator.SetTrigger("play");

        _tightenedCount++;
        if (_tightenedCount != Belts.Length)
            Belts[_tightenedCount].CanUse = true;

        _lastBelt = belt;
    }

    void ResetGame()
    {
        // Active is turned back on because OnUse may have deactivated counted belts.
        ActiveBelts(true);
        _tightenedCount = 0;
        foreach (var b in Belts)
        {
            b.Release();
            b.CanUse = false;
        }
        Belts[_tightenedCount].CanUse = true;

        OnFailed();
    }

    public void Skip()
    {
        ActiveBelts(false);
        OnComplete();
    }
}
