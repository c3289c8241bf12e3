namespace Glyphs
{
    /// <summary>
    /// How a stroke's points are drawn when rasterized: Manual puts a dot on each point, Auto
    /// joins consecutive points with lines.
    /// </summary>
    public enum GlyphDrawingMode
    {
        Manual,
        Auto
    }
}
