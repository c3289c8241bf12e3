namespace Fungus
{
	/// <summary>
	/// The fog at the borders of the screen, faded to the thickness FogCmd asks for.
	/// </summary>
	public class Fog : AlphaModifier
	{
		public static Fog CurrentFog
		{ get; private set; }

		public float FadeDuration = 1;
		public float LightAlpha = 0.5f;

		private AlphaManager _alphaManager;

		protected override void Awake()
		{
			base.Awake();
			CurrentFog = this;
			_alphaManager = new AlphaManager(this);
		}

		private void OnDestroy()
		{
			if (CurrentFog == this)
			{
				CurrentFog = null;
			}
		}

		public void Show(FogVisual visual)
		{
			if (visual == FogVisual.None)
			{
				_alphaManager.Hide(this, FadeDuration);
			}
			else
			{
				_alphaManager.Show(this, FadeDuration, visual == FogVisual.Light ? LightAlpha : 1);
			}
		}
	}
}
