using Fungus;
using UnityEngine;

/// <summary>
/// The base of every minigame: an Active flag that the flow switches (EnableMinigameCmd), and the
/// outcomes, each reported to the flowcharts as the Fungus message set on the component in the
/// scene. An empty message sends nothing.
/// </summary>
public class MiniGameBase : MonoBehaviour
{
    public string CompleteMessage;
    public string FailedMessage;
    public string MistakeMessage;

    public bool Active { get; private set; }

    public virtual void Activate()
    {
        Active = true;
    }

    public virtual void Deactivate()
    {
        Active = false;
    }

    public virtual void OnComplete()
    {
        SendFungusMessage(CompleteMessage);
    }

    public virtual void OnFailed()
    {
        SendFungusMessage(FailedMessage);
    }

    public void OnMistake()
    {
        SendFungusMessage(MistakeMessage);
    }

    protected void SendFungusMessage(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            Flowchart.BroadcastFungusMessage(message);
        }
    }
}
