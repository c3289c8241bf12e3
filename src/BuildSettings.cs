/// <summary>
/// Settings of the build this code is set up for.
/// </summary>
public static class BuildSettings
{
    /// <summary>
    /// The Android build: the DLC, store and settings code is written for it.
    /// </summary>
    public static BuildType CurrentBuild
    {
        get { return BuildType.Android; }
    }
}
