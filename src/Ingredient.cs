using UnityEngine;

/// <summary>
/// An ingredient of the ElixirMinigame: a click on it adds it to the elixir, which multiplies its
/// colour weight by Weight.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class Ingredient : MonoBehaviour
{
    public Vector3 Weight = Vector3.one;
    public ElixirMinigame Minigame;

    private void OnMouseUp()
    {
        if (IngameMenuLayer.IsClickAllowed && Minigame != null)
            Minigame.AddIngredient(this);
    }
}
