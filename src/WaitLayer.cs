/// <summary>
/// Shown while the store works.
/// </summary>
public class WaitLayer : LayerBase
{
}
