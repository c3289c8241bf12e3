using System;
using UnityEngine.Events;

/// <summary>
/// What a button does: invokes Event, then broadcasts FungusMessage to the flowcharts.
/// </summary>
[Serializable]
public class ButtonEvents
{
    public UnityEvent Event = new UnityEvent();
    public string FungusMessage;
}
