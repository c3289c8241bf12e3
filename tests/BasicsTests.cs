using System.Linq;
using Glyphs;
using PNetJson;
using UnityEngine;
using Xunit;

public class BasicsTests
{
    [Fact]
    public void GlyphDrawsLoadsRasterisesAndCompares()
    {
        // One horizontal stroke through pixel centres (32 units on 32 pixels, thick 1), so the
        // raster is all 0 or 1.
        var manual = new Glyph(32f);
        var auto = new Glyph(32f, 2f);
        foreach (var g in new[] { manual, auto })
        {
            g.AddPoint(new Vector2(2.5f, 2.5f));
            g.AddPoint(new Vector2(6.5f, 2.5f));
        }
        Assert.Equal(5, manual.GetPoints(1f, 0).Count());
        Assert.Equal(3, auto.GetPoints(1f, 0).Count());
        var dots = new Glyph(JSONValue.Parse("{\"texture_size\":32,\"pixel_size\":32,\"thick\":1,\"figures\":[0],"
            + "\"points\":[{\"x\":2.5,\"y\":2.5},{\"x\":4.5,\"y\":2.5},{\"x\":6.5,\"y\":2.5}]}"));
        var rast = new RasterizeParameters { PixelSize = 32, Thick = 1f };
        manual.Rasterize(rast, 32f);
        auto.Rasterize(rast, 32f);
        dots.Rasterize();

        Assert.Equal(1f, auto.Compare(auto));
        // Auto joins its 3 points into the 5 pixels that Manual dots one by one...
        Assert.Equal(1f, auto.Compare(manual));
        // ...while the same 3 points loaded in Manual mode cover only 3 of them.
        Assert.Equal(0.6f, auto.Compare(dots), 4);
        manual.AddFigure();
        manual.AddPoint(new Vector2(9.5f, 9.5f));
        Assert.Equal(0f, auto.Compare(manual));
    }
}
