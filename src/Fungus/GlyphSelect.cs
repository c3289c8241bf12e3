/*
 * Configures the assigned glyph canvas. It selects CurrentGlyph and sets the ready and example
 * flags. It can override the example speed and pause. It then activates the canvas and continues.
 */
using UnityEngine;


namespace Fungus
{
    [CommandInfo("ODL",
                 "Glyph Select",
                 "Changes selected glyph in glyph canvas")]
    [AddComponentMenu("")]
    public class GlyphSelect : Command
    {
        public GlyphCanvas Canvas;
        public string CurrentGlyph;
        public bool ShowExampleTrack;

        public float ExampleSpeed;
        public float ExamplePause;

        public bool SetReady = true;
        public bool ShowExample = true;
        public bool UseDefaultExampleShowSettings = true;

        public GlyphSelect()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // With no canvas assigned the method returns without calling Continue, so the block
            // does not advance past this command.
            if (Canvas == null)
                return;

            Canvas.SetCurrentGlyph(CurrentGlyph);
            Canvas.Ready = SetReady;
            Canvas.ShowExample = ShowExample;
            Canvas.ShowExampleTrack = ShowExampleTrack;
            // ExampleSpeed and ExamplePause are applied only when UseDefaultExampleShowSettings is
            // false; otherwise the canvas keeps its current Speed and PauseTime.
            if (!UseDefaultExampleShowSettings)
            {
                Canvas.Speed = ExampleSpeed;
                Canvas.PauseTime = ExamplePause;
            }

            // Called after every setting above is assigned.
            Canvas.ActiveCanvas();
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
