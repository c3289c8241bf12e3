using UnityEngine;

/// <summary>
/// The base of the factories that put targets in front of a ShootMinigame: on while the game runs,
/// off after Stop.
/// </summary>
public class ShootTargetFactory : MonoBehaviour
{
    protected bool _active;

    public virtual void SetShootMinigame(ShootMinigame minigame)
    {
        _active = true;
    }

    public virtual void Stop()
    {
        _active = false;
    }
}
