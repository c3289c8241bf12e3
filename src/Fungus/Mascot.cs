using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// A character mascot: its poses are children with their own alpha. It remembers the pose,
	/// facing and location it was last shown with, and runs the fades and moves of its poses.
	/// </summary>
	public class Mascot : MonoBehaviour
	{
		public MascotPose CurrentPose
		{ get; set; }

		public FacingDirection CurrentFacing
		{ get; set; }

		public MascotLocation CurrentLocation
		{ get; set; }

		internal AlphaManager Fader
		{
			get { return _fader ?? (_fader = new AlphaManager(this)); }
		}

		private AlphaManager _fader;
	}
}
