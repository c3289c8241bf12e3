using UnityEngine.Serialization;

using UnityEngine;

public class Item : ScriptableObject
{
    [FormerlySerializedAs("_title")]
    [SerializeField]
    protected string _title;
    [SerializeField]
    [FormerlySerializedAs("_icon")]
    protected Sprite _icon;

    /// <summary>
    /// Comes from the asset name, so renaming the asset changes the ID.
    /// </summary>
    public string ID { get { return name; } }

    /// <summary>
    /// Название предмета на русском
    /// </summary>
    public string Title { get { return _title; } }

    /// <summary>
    /// Иконка предмета
    /// </summary>
    public Sprite Icon { get { return _icon; } }
}
