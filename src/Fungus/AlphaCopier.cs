/*
 * Each frame copies AlphaMaster and Alpha from AlphaMain, so this renderer fades with it.
 */
using UnityEngine;

namespace Fungus
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class AlphaCopier : AlphaModifier 
	{
		public AlphaModifier AlphaMain;

		private void Update()
		{	
			AlphaMaster = AlphaMain.AlphaMaster;
			Alpha = AlphaMain.Alpha;
		}

	}
}
