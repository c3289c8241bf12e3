/*
 * Instantiates the assigned layer prefab through LayersManager, pushes that instance, and
 * continues the block at once without waiting for the layer.
 */
using UnityEngine;

namespace Fungus
{
	//SHOW LAYER
	[CommandInfo("ODL", "Show UI Layer", "Shows UI Layer.")]
	[AddComponentMenu("")]
	public class ShowLayer : Command 
	{
		//==============================================================================
		[SerializeField] protected LayerBase Layer;

		//==============================================================================
		public override void OnEnter()
		{
			LayersManager.Push(LayersManager.InstantiateFromPrefab(Layer));

			Continue();
		}
	}
}
