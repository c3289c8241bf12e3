/*
 * Stops any say dialog, plays MovieName through VideoManager, and continues the block when
 * playback calls OnComplete.
 */
using UnityEngine;


namespace Fungus
{
    /// <summary>
    /// Play movie
    /// </summary>
    [CommandInfo("Narrative",
                 "Movie",
                 "Playing movie")]
    [AddComponentMenu("")]
    public class MovieCmd : Command
    {
        public string MovieName;
        public bool AllowSkip = true;

		public override void OnEnter ()
		{
			base.OnEnter();
            var sayDialog = SayDialog.GetSayDialog();
            // The say dialog is stopped before the video starts.
            if( sayDialog != null )
                sayDialog.Stop();
            
			VideoManager.PlayVideo(MovieName, AllowSkip, OnComplete);
		}
        
		/// <summary>
		/// If the block stops executing while the movie is playing, the video is stopped as well.
		/// </summary>
		public override void OnStopExecuting()
		{
            VideoManager.Stop();
		}

        public override string GetSummary()
        {
            return MovieName;
        }

		void OnComplete ()
		{
			// Reached only through the VideoManager callback.
			Continue();
		}

        public override Color GetButtonColor()
        {
            return new Color32(170, 204, 169, 255);
        }
    }
}
