// Stand-in for the Fungus flowchart library's SayDialog, as the game modified it: the story text
// dialog, which also tells whether the screen borders show while it is active.
using UnityEngine;

namespace Fungus
{
    public class SayDialog : MonoBehaviour
    {
        [SerializeField] protected BordersType needBorders;

        /// <summary>
        /// The dialog the story writes to now; GetSayDialog picks one from the scene when unset.
        /// </summary>
        public static SayDialog ActiveSayDialog { get; set; }

        public virtual BordersType NeedBorders { get { return needBorders; } }

        public static SayDialog GetSayDialog()
        {
            if (ActiveSayDialog == null)
            {
                ActiveSayDialog = FindObjectOfType<SayDialog>();
            }
            return ActiveSayDialog;
        }

        /// <summary>
        /// Stops the dialog and takes it off the screen.
        /// </summary>
        public virtual void Stop()
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An object with a text that the localisation replaces, found by its string id.
    /// </summary>
    public interface ILocalizable
    {
        string GetStandardText();

        void SetStandardText(string standardText);

        string GetDescription();

        string GetStringId();
    }
}
