/*
 * Game-over layer with no behaviour beyond its base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverLayer : GameOverLayerBase
{
}
