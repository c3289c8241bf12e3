/*
 * Checks ingredients against an ordered recipe where each entry needs Portion correct additions
 * before the next one applies. Each correct addition multiplies a running weight by the
 * ingredient's weight. The big flask is tinted from that weight and the small flask from its
 * reciprocal. A wrong ingredient resets everything and fails.
 */
using UnityEngine;
using System;
using Fungus;

public class ElixirMinigame : MiniGameBase
{
    [Serializable]
    public class IngredientOrder
    {
        public Ingredient CurrentIngredient;
        public int Portion;
    }

    public IngredientOrder[] IngredientsOrder;
    private int _ingredientsCount;
    private int _portions;

    public SpriteRenderer BigFlask;
    public SpriteRenderer SmallFlask;

    private Vector3 _elixirWeight = Vector3.one;

    public void AddIngredient(Ingredient ingridient)
    {
        if (ingridient == IngredientsOrder[_ingredientsCount].CurrentIngredient)
        {
            _portions++;
            // E.g. Portion 2 needs two additions of that ingredient before moving on.
            if (_portions >= IngredientsOrder[_ingredientsCount].Portion)
            {
                _portions = 0;
                _ingredientsCount++;
            }
            _elixirWeight.Scale(ingridient.Weight);
            var smallFlaskWeight = new Vector3(1f / _elixirWeight.x, 1f / _elixirWeight.y, 1f / _elixirWeight.z);
            var bigFlaskColor = ColorFromWeight(_elixirWeight);
            var smallFlaskColor = ColorFromWeight(smallFlaskWeight);
            BigFlask.color = bigFlaskColor;
            SmallFlask.color = smallFlaskColor;
            if (_ingredientsCount >= IngredientsOrder.Length)
                OnComplete();
        }
        else
        {
            _elixirWeight = Vector3.one;
            _portions = 0;
            _ingredientsCount = 0;
            BigFlask.color = Color.white;
            SmallFlask.color = Color.white;
            OnFailed();
        }
    }

    /// <summary>
    /// Normalizes so the largest component becomes 1; e.g. (2, 1, 0.5) gives (1, 0.5, 0.25), and
    /// its reciprocal (0.5, 1, 2) gives (0.25, 0.5, 1).
    /// </summary>
    private Color ColorFromWeight(Vector3 weight)
    {
        float min = Math.Min(weight.x, Math.Min(weight.y, weight.z));
        float max = Math.Max(weight.x, Math.Max(weight.y, weight.z));
        if (min < 0)
        {
            // Shifts every component up so the smallest is zero.
            weight = new Vector3(weight.x - min, weight.y - min, weight.z - min);
            max -= min;
        }
        weight = weight / max;
        return new Color(weight.x, weight.y, weight.z);
    }
}
