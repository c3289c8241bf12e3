/*
 * Game-over screen that denies Fungus clicks and submits while it is active in the hierarchy.
 * Initialize stores the restart events and registers the screen with the in-game menu. Restart
 * pops the layer, then invokes the stored event and broadcasts its Fungus message, while Exit
 * pushes the confirmation layer with its overlay on.
 */
using Fungus;
using UnityEngine;
using UnityEngine.UI;

public class GameOverLayerBase : LayerBase, IFungusInputAllower
{
    protected ButtonEvents _restartEvents;

    public override HidingType Hiding { get { return HidingType.Default; } }
    public override VisibilityType Visibility { get { return VisibilityType.Default; } }

    public bool IsClickAllowed { get { return !this.gameObject.activeInHierarchy; } }

    public bool IsSubmitAllowed { get { return !this.gameObject.activeInHierarchy; } }
    public void Initialize(ButtonEvents restartEvents)
    {
        _restartEvents = restartEvents;
        IngameMenuLayer.AddAllowObject(this);
    }
    public void RestartButtonClick()
    {
        LayersManager.Pop(this);
        // Without restart events the layer is only popped.
        if (_restartEvents == null)
        {
            return;
        }
        _restartEvents.Event.Invoke();
        Flowchart.BroadcastFungusMessage(_restartEvents.FungusMessage);
    }
    public void ExitButtonClick()
    {
        LayersManager.Push<ExitConfirmLayer>().Instantiate(true);
    }

    public void OnExit()
    {
        Application.Quit();
    }
    public void StopExit()
    {
        LayersManager.Pop<ExitConfirmLayer>();
    }
}
