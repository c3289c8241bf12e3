/*
 * Runs the base game-over setup, then stores an ending text and displays it only when a
 * description field exists and the text is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlternativeEndingLayer : GameOverLayerBase
{
    public string Text;
    public Text Description;

    public void Initialize(ButtonEvents restartEvents, string text)
    {
        base.Initialize(restartEvents);
        this.Text = text;
        if (Description != null && !string.IsNullOrEmpty(Text))
        {
            Description.text = Text;
        }
    }
}
