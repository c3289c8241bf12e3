/*
 * Overrides Clickable2D's pointer enter and exit handlers with bodies that never call the base
 * handlers and only check IngameMenuLayer.IsClickAllowed.
 */
using UnityEngine;
using Fungus;

public class Clickable2DCustom : Clickable2D
{
    #region Event functions

    protected override void DoPointerEnter()
    {
        if (!IngameMenuLayer.IsClickAllowed)
        {
            return;
        }
    }
    protected override void DoPointerExit()
    {
        if (!IngameMenuLayer.IsClickAllowed)
        {
            return;
        }
    }

    #endregion Event functions
}
