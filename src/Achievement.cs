using UnityEngine;

/// <summary>
/// An achievement model; its ID is the asset name, as the platform's achievement is named.
/// </summary>
public class Achievement : ScriptableObject
{
    /// <summary>
    /// The episode the achievement belongs to (0: none).
    /// </summary>
    [SerializeField]
    protected int _episode;

    /// <summary>
    /// Stands for the whole episode: given once every other achievement of the episode is held.
    /// </summary>
    [SerializeField]
    protected bool _wholeEpisode;

    public int Episode { get { return _episode; } }

    public bool WholeEpisode { get { return _wholeEpisode; } }
}
