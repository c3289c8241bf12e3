// Stand-in for the Fungus flowchart library's ControlWithDisplay, a command with a display option
// (show, hide...), and FacingDirection, the way a character faces.
using UnityEngine;

namespace Fungus
{
    public class ControlWithDisplay<TDisplayEnum> : Command
    {
        [Tooltip("Display type")]
        [SerializeField] protected TDisplayEnum display;
    }

    public enum FacingDirection
    {
        None,
        Left,
        Right
    }
}
