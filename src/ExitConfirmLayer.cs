/*
 * Confirmation layer that quits the application on Yes; on No it pops itself and clears the
 * in-game menu's exit toggle. Instantiate only sets whether the overlay object is active.
 */
using UnityEngine;

public class ExitConfirmLayer : LayerBase
{
    public GameObject Overlay;

    public override HidingType Hiding { get { return HidingType.Default; } }
    public override VisibilityType Visibility { get { return VisibilityType.NeverHiding; } }
    public override BordersType NeedBorders { get { return BordersType.NoMatter; } }

    public void Instantiate(bool overlay)
    {
        this.Overlay.SetActive(overlay);
    }

    public void YesButtonClick()
    {
        Application.Quit();
    }
    public void NoButtonClick()
    {
        LayersManager.Pop(this);
        LayersManager.GetLayer<IngameMenuLayer>().ExitToggle.isOn = false;
    }
}
