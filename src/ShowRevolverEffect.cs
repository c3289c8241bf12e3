/*
 * A Fungus command that moves a RevolverEffect, found under the object tagged "effects_root", to
 * the "EffectLocation" child of the main camera and shows or hides it there. Init caches both
 * lookups in fields and retries only those still missing. OnEnter always continues, whether or not
 * the effect was found. The summary runs the same lookups to report what is missing.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Effects",
             "Revolver",
             "Show/Hide Revolver")]
public class ShowRevolverEffect : Command  
{
	//==============================================================================
	public EffectDisplayType Display;
	
	//==============================================================================
	private RevolverEffect _effect;
  private Transform _location;
	
	//==============================================================================
	private void Init()
	{
		// Once found, the effect is reused. While it is missing, the tag lookup runs again on
		// every OnEnter and every summary draw.
		if (_effect == null)
		{
			var root = GameObject.FindGameObjectWithTag("effects_root");
			if (root != null)
				_effect = root.GetComponentInChildren<RevolverEffect>();
		}
		
		if (_location == null)
		{
      // Transform.Find looks for the name among the camera's children.
      _location = Camera.main.transform.Find("EffectLocation");
		}
	}

  public override void OnEnter()
  {
      Init();

      // If either lookup failed, nothing is moved or shown, but the block still continues.
      if (_effect != null && _location != null)
      {
          // The effect is moved to the location for every display value, including Hide and None.
          _effect.transform.position = _location.position;

          if (Display == EffectDisplayType.Show)
          {
              _effect.Show();
          }
          else if (Display == EffectDisplayType.Hide)
          {
              _effect.Hide();
          }
      }

      Continue();
	}

  public override string GetSummary()
  {
      Init();

      if (_effect == null)
      {
          return "Error : no Revolver";
      }

      if (_location == null)
      {
          return "Error : no Effect location";
      }

      return Display.ToString();
	}
}
