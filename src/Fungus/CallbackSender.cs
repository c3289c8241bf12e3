/*
 * Callback does nothing when callbackEnabled is false. Otherwise it finds every active
 * CallbackReceived in the scene and passes this sender to each one's OnCallbackReceived.
 */
using UnityEngine;

namespace Fungus
{
	public class CallbackSender : MonoBehaviour 
	{
		[Tooltip("Is object callback enabled")]
		public bool callbackEnabled = true;

		public virtual void Callback()
		{
			if (!callbackEnabled)
				return;
			
			CallbackReceived[] listeners = FindObjectsOfType<CallbackReceived>();
			foreach (CallbackReceived listener in listeners) 
			{		
				listener.OnCallbackReceived(this);
			}
		}
	}
}
