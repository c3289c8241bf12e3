/*
 * Sets ShowExampleTrack on the assigned glyph canvas, then continues.
 */
using UnityEngine;


namespace Fungus
{
    [CommandInfo("ODL",
                 "Glyph Parameter",
                 "Changes draw parameters")]
    [AddComponentMenu("")]
    public class GlyphParameter : Command
    {
        public GlyphCanvas Canvas;
        public bool ShowExampleTrack;

        public GlyphParameter()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // With no canvas assigned the method returns without calling Continue, so the block
            // does not advance past this command.
            if (Canvas == null)
                return;

            Canvas.ShowExampleTrack = ShowExampleTrack;
            Continue();
        }

        public override string GetSummary()
        {
            if (Canvas == null)
                return "Error: No glyph canvas selected";
            return Canvas.name;
        }
    }
}
