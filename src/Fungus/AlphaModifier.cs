/*
 * Drives transparency from two factors: the visible alpha is Alpha times AlphaMaster, clamped to
 * 0..1 and written into the color of either a SpriteRenderer or a UI Image on this object. Each
 * setter forwards its raw value to the IAlphaModified components on direct children, and each of
 * those then multiplies it with its own other factor. Awake chooses the target and collects the
 * children. The setters run Awake themselves when the child list is still null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Fungus
{
	public class AlphaModifier : MonoBehaviour , IAlphaModified
	{
		//==============================================================================
		[SerializeField, ReadOnly] private float _alphaMaster = 1;
		[SerializeField, ReadOnly] private float _alpha = 1;
		protected SpriteRenderer _renderer = null;
		protected Image _image = null;
		private List<IAlphaModified> _alphaMods = null;
		/// <summary>
		/// Holds whichever writer Awake chose. It stays null when the object has neither an Image
		/// nor a SpriteRenderer, and then only the children are updated.
		/// </summary>
		private Action<float> SetAlphaTo = null;

		//==============================================================================
		public virtual float AlphaMaster
		{
			get
			{
				return _alphaMaster;
			}
			set
			{
				this._alphaMaster = value;
				
				if (this.SetAlphaTo != null)
				{
					// The product is what gets shown. For example, Alpha 0.5 with AlphaMaster 0.8
					// writes 0.4.
					this.SetAlphaTo(this._alpha * this._alphaMaster);
				}
				
				if (this._alphaMods == null) Awake();
				
				foreach (var alphaMod in this._alphaMods)
				{
					// The raw value is forwarded, not the product, so each child multiplies it
					// with its own Alpha.
					alphaMod.AlphaMaster = value;
				}
			}
		}
		public virtual float Alpha
		{
			get
			{
				return _alpha;
			}
			set
			{
				this._alpha = value;
				
				if (this.SetAlphaTo != null)
				{
					this.SetAlphaTo(this._alpha * this._alphaMaster);
				}
				
				if (this._alphaMods == null) Awake();
				
				foreach (var alphaMod in this._alphaMods)
				{
					alphaMod.Alpha = value;
				}
			}
		}

		private void SetAlphaToRenderer(float value)
		{
			var color = _renderer.color;
			// Clamps into 0..1 and keeps the existing RGB. For example, a product of 1.5 is
			// written as 1.
			var newAlpha = value < 0 ? 0 : value > 1 ? 1 : value;
			_renderer.color = new Color(color.r, color.g, color.b, newAlpha);
		}
		
		private void SetAlphaToImage(float value)
		{
			var color = this._image.color;
			var newAlpha = value < 0 ? 0 : value > 1 ? 1 : value;
			this._image.color = new Color(color.r, color.g, color.b, newAlpha);
		}

		//==============================================================================

		protected virtual void Awake() 
		{
			_image = GetComponent<Image>();
			if (_image != null)
			{
				SetAlphaTo = SetAlphaToImage;
			}
			
			_renderer = GetComponent<SpriteRenderer>();
			if (_renderer != null)
			{
				// This is assigned after the Image case, so the SpriteRenderer is used when both
				// are present.
				SetAlphaTo = SetAlphaToRenderer;
			}
			
			_alphaMods = new List<IAlphaModified>(this.GetAlphaModified());
		}
		
		private IEnumerable<IAlphaModified> GetAlphaModified()
		{
			// NOTE : prevent cycle
			
			foreach (var alphaMod in GetComponentsInChildren<IAlphaModified>())
			{
				// The same rules as the color propagation apply: skipping itself avoids recursion,
				// and only direct children are included.
				if (alphaMod == (object)this || alphaMod.transform.parent != transform) continue;
				
				yield return alphaMod;
			}
		}
		
		Transform IAlphaModified.transform {
			get {
				return transform;
			}
		}
	}
}
