// Stand-in for the engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		private bool _enabled = true;

		/// <summary>Enabling or disabling a behaviour on an active object calls OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				var mb = this as MonoBehaviour;
				if (mb == null || _destroyed || _gameObject == null) return;
				if (value) Engine.Activate(mb);
				else Engine.Deactivate(mb);
			}
		}
	}
}
