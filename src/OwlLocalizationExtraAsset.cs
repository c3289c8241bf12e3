/*
 * Component that holds one localization JSON file for the translation loader to find.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OwlLocalizationExtraAsset : MonoBehaviour
{
	public TextAsset _localizationFile;
}
