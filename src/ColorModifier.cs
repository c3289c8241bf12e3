/*
 * Pushes a color down a hierarchy: setting Color stores it, applies it to this object's
 * SpriteRenderer if there is one, and forwards it to each IColorModified whose transform is a
 * direct child. Awake caches the renderer and that child list. The setter runs Awake itself when
 * the list is still null, so setting a color before Awake has run still reaches the children.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ColorModifier : MonoBehaviour , IColorModified
{
	//==============================================================================
	[SerializeField, ReadOnly] private Color _color = Color.white;

	protected SpriteRenderer _renderer = null;
	private List<IColorModified> _colorMods = null;
	
	//==============================================================================
	
	protected virtual void Awake() 
	{
		_renderer = GetComponent<SpriteRenderer>();
		_colorMods = new List<IColorModified>(this.GetColorModified());
		
		if (_renderer != null)
		{
			// Starting from the renderer's color makes the getter report what is already shown
			// before any set.
			_color = _renderer.color;
		}
	}
	
	private IEnumerable<IColorModified> GetColorModified()
	{
		// NOTE : prevent cycle
		
		foreach (var colorMod in GetComponentsInChildren<IColorModified>())
		{
			// GetComponentsInChildren also returns components on this same object. Skipping this
			// one stops the setter from calling itself, and keeping only direct children means
			// deeper objects are reached only through a modifier on their own parent.
			if (colorMod == (object)this || colorMod.transform.parent != transform) continue;
			
			yield return colorMod;
		}
	}

	//==============================================================================
	public Color Color
	{
		get
		{
			return _color;
		}
		set
		{
			this._color = value;
			SetColorToRenderer(_color);
			
			if (this._colorMods == null) Awake();
			
			foreach (var colorMod in this._colorMods)
			{
				colorMod.Color = _color;
			}
		}
	}

	//==============================================================================
	private void SetColorToRenderer(Color color)
	{
		if (_renderer == null)
		{
			return;
		}
		
		_renderer.color = color;
	}
	
	Transform IColorModified.transform {
		get {
			return transform;
		}
	}
}
