using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// The pendulum that swings over a location, kept under the object tagged "effects_root".
	/// ShowPendulumOnLocation shows it at one of its positions.
	/// </summary>
	public class PendulumOnLocation : MonoBehaviour
	{
		public enum PendulumPosition
		{
			Left,
			Center,
			Right
		}

		public class PendulumSettings
		{
			public PendulumPosition Position
			{ get; set; }

			/// <summary>
			/// The top speed of the swing, in degrees per second.
			/// </summary>
			public float Speed
			{ get; set; }

			public bool Fog
			{ get; set; }
		}

		public static PendulumOnLocation CurrentPendulum
		{ get; private set; }

		/// <summary>
		/// The swinging part, inactive while the pendulum is hidden.
		/// </summary>
		public Transform Pendulum;
		public GameObject FogPart;

		/// <summary>
		/// One place per PendulumPosition, in its order.
		/// </summary>
		public Transform[] Positions;

		public float MaxAngle = 15;

		private float _speed;
		private float _phase;

		private void Awake()
		{
			CurrentPendulum = this;
		}

		private void OnDestroy()
		{
			if (CurrentPendulum == this)
			{
				CurrentPendulum = null;
			}
		}

		public void Show(PendulumSettings settings)
		{
			Pendulum.position = Positions[(int)settings.Position].position;
			Pendulum.localRotation = Quaternion.identity;
			_speed = settings.Speed;
			_phase = 0;
			Pendulum.gameObject.SetActive(true);

			if (FogPart != null)
			{
				FogPart.SetActive(settings.Fog);
			}
		}

		public void Hide()
		{
			Pendulum.gameObject.SetActive(false);

			if (FogPart != null)
			{
				FogPart.SetActive(false);
			}
		}

		private void Update()
		{
			if (!Pendulum.gameObject.activeSelf)
			{
				return;
			}

			// Angle = MaxAngle * sin(phase), so the swing passes the middle at Speed degrees per second.
			_phase += Time.deltaTime * _speed / MaxAngle;
			Pendulum.localRotation = Quaternion.Euler(0, 0, MaxAngle * Mathf.Sin(_phase));
		}
	}
}
