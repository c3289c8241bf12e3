using Fungus;
using UnityEngine;

/// <summary>
/// A skip button at one side of the screen. Its click invokes the event, broadcasts the message
/// and pops the layer.
/// </summary>
public class SkipLayer : LayerBase
{
    public enum SkipButtonPosition
    {
        Left,
        Right
    }

    public GameObject LeftButton;
    public GameObject RightButton;

    private ButtonEvents _events;

    public override VisibilityType Visibility { get { return VisibilityType.NeverHiding; } }

    public void Initialize(ButtonEvents events, SkipButtonPosition position)
    {
        _events = events;
        LeftButton.SetActive(position == SkipButtonPosition.Left);
        RightButton.SetActive(position == SkipButtonPosition.Right);
    }

    public void SkipButtonClick()
    {
        if (_events != null)
        {
            _events.Event.Invoke();
            if (!string.IsNullOrEmpty(_events.FungusMessage))
            {
                Flowchart.BroadcastFungusMessage(_events.FungusMessage);
            }
        }
        LayersManager.Pop(this);
    }
}
