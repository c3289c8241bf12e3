using UnityEngine;

/// <summary>
/// The settings' language list; value is the index of the chosen entry.
/// </summary>
public class CustomDropdown : MonoBehaviour
{
    public int value;
}
