using Fungus;

/// <summary>
/// The revolver effect, kept under the object tagged "effects_root" and faded in or out by
/// ShowRevolverEffect.
/// </summary>
public class RevolverEffect : Effect
{
	public float FadeDuration = 0.5f;

	public void Show()
	{
		Show(new EffectOption { Alpha = 1, FadeDuration = FadeDuration, Speed = Speed }, null);
	}

	public void Hide()
	{
		Hide(new EffectOption { Alpha = 0, FadeDuration = FadeDuration, Speed = Speed }, null);
	}
}
