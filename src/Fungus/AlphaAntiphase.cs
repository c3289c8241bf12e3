/*
 * Exposes the inverse of the inherited alpha: reads and writes both use one minus the value.
 */
using UnityEngine;

namespace Fungus
{
	public class AlphaAntiphase : AlphaModifier 
	{
		
		public override float Alpha {
			get {
				return 1 - base.Alpha;
			}
			set {
				base.Alpha = 1 - value;
			}
		}
	}
}
