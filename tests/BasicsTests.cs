/*
 * Exercises small helpers and view components in the engine's shared world. Each test that touches
 * scene objects calls Engine.Reset first, builds a small hierarchy through Make, then sets
 * properties or advances time with Engine.Step and checks positions, sizes, scales and colours.
 * Components whose fields must be in place before their Awake are added to an inactive GameObject,
 * filled in, and only then activated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fungus;
using Glyphs;
using PNetJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BasicsTests
{
    /// <summary>
    /// Creates a GameObject, parents it without keeping its world position (the false passed to
    /// SetParent), and returns the component added to it; Make&lt;Transform&gt; is how these tests
    /// build bare hierarchies.
    /// </summary>
    private static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void HelperTellsOddFindsChildDepthFirstRotatesAndFormatsLines()
    {
        // Clears whatever earlier tests left in the shared world before new objects are built.
        Engine.Reset();
        Assert.True(3.IsOdd());
        // Negative input matters here: in C#, -3 % 2 is -1, not 1.
        Assert.True((-3).IsOdd());
        Assert.False(4.IsOdd());

        // Depth first: a deep match under the first child wins over a later direct child.
        var root = Make<Transform>("root");
        // Builds root/a/b/X, then gives root a direct child X after it, so a breadth-first search
        // would have returned the direct one instead.
        var deep = Make<Transform>("X", Make<Transform>("b", Make<Transform>("a", root)));
        Make<Transform>("X", root);
        Assert.Same(deep, root.FindChildRecursively("X"));
        // Only descendants are searched, so asking for the root's own name gives null.
        Assert.Null(root.FindChildRecursively("root"));

        // Rotation is counterclockwise in degrees: (1, 0) by 90 gives (0, 1), checked to 5 decimal
        // places because sine and cosine leave tiny errors.
        var v = new Vector2(1f, 0f).Rotate(90f);
        Assert.Equal(0f, v.x, 5);
        Assert.Equal(1f, v.y, 5);
        // Half a turn in radians: (2, 0) becomes (-2, about 0).
        Assert.Equal(-2f, new Vector2(2f, 0f).RotateRadians(Mathf.PI).x, 5);

        // Each call returns the same builder, so the calls chain; here the format takes one
        // argument and then four.
        var sb = new StringBuilder().AppendLineFormat("{0}", 1).AppendLineFormat("{0}{1}{2}{3}", 1, 2, 3, 4);
        // Carriage returns are stripped so the check holds whichever newline the platform appends.
        Assert.Equal("1\n1234\n", sb.ToString().Replace("\r", ""));
    }

    [Fact]
    public void GlyphDrawsLoadsRasterisesAndCompares()
    {
        // One horizontal stroke through pixel centres (32 units on 32 pixels, thick 1), so the
        // raster is all 0 or 1.
        var manual = new Glyph(32f);
        // Named auto for the Auto mode that the comments below compare; only the extra 2f argument
        // sets it apart from manual.
        var auto = new Glyph(32f, 2f);
        foreach (var g in new[] { manual, auto })
        {
            g.AddPoint(new Vector2(2.5f, 2.5f));
            g.AddPoint(new Vector2(6.5f, 2.5f));
        }
        // For the 4-unit stroke from x 2.5 to 6.5, Manual yields 5 points and Auto 3; the JSON
        // glyph below lists 3 points by hand, at 2.5, 4.5 and 6.5.
        Assert.Equal(5, manual.GetPoints(1f, 0).Count());
        Assert.Equal(3, auto.GetPoints(1f, 0).Count());
        // Its texture size, pixel size and thickness match the parameters passed to the other two,
        // so its raster can be compared with theirs.
        var dots = new Glyph(JSONValue.Parse("{\"texture_size\":32,\"pixel_size\":32,\"thick\":1,\"figures\":[0],"
            + "\"points\":[{\"x\":2.5,\"y\":2.5},{\"x\":4.5,\"y\":2.5},{\"x\":6.5,\"y\":2.5}]}"));
        var rast = new RasterizeParameters { PixelSize = 32, Thick = 1f };
        manual.Rasterize(rast, 32f);
        auto.Rasterize(rast, 32f);
        // No arguments: this glyph rasterises with the sizes from its own JSON.
        dots.Rasterize();

        Assert.Equal(1f, auto.Compare(auto));
        // Auto joins its 3 points into the 5 pixels that Manual dots one by one...
        Assert.Equal(1f, auto.Compare(manual));
        // ...while the same 3 points loaded in Manual mode cover only 3 of them.
        Assert.Equal(0.6f, auto.Compare(dots), 4);
        manual.AddFigure();
        manual.AddPoint(new Vector2(9.5f, 9.5f));
        // One extra figure with a pixel that Auto lacks drops the score all the way to 0, not
        // merely below 1.
        Assert.Equal(0f, auto.Compare(manual));
        // A stroke begun with no point yet neither counts nor breaks the raster.
        manual.AddFigure();
        // After two AddFigure calls Figures is 2; the Rasterize that follows only has to finish
        // without an exception.
        Assert.Equal(2, manual.Figures);
        manual.Rasterize(rast, 32f);
    }

    [Fact]
    public void ParallaxItemsRunEdgeToEdgeAndRecycle()
    {
        Engine.Reset();
        var a = Make<ParallaxItem>("a");
        var house = new GameObject("house");
        // The house stays inactive while its sizes and sprite are set, so its Awake sees them once
        // it is activated.
        house.SetActive(false);
        var b = house.AddComponent<HouseAperture>();
        b.MinSize = 1f;
        b.MaxSize = 3f;
        // The sprite whose x scale is checked at the end against the size b draws.
        b.Sprite = Make<Transform>("sprite", house.transform);
        house.SetActive(true);
        var c = Make<ParallaxItem>("c");
        // Only a and c get a fixed size; b's is left to HouseAperture, and the test later expects
        // it to change when b is sent to the back.
        a.Size = c.Size = 2f;
        var go = new GameObject("mover");
        go.SetActive(false);
        var mover = go.AddComponent<ParallaxInfinityMover>();
        mover.Sprites = new ParallaxItem[] { a, b, c };
        // At -1 unit per second, half a second moves every item by -0.5, as the check on a
        // expects.
        mover.Speed = -1f;
        mover.Size = 4f;
        go.SetActive(true);

        Engine.Step(0.5f);
        Assert.Equal(-0.5f, a.Position, 4);
        // The edges stay touching: each item's right point equals the next one's left point.
        Assert.Equal(a.RightPoint, b.LeftPoint, 4);
        Assert.Equal(b.RightPoint, c.LeftPoint, 4);

        // a goes to the back once b's left edge passes -Size/2, then b once c's does.
        var size = b.Size;
        // Up to 40 half-second steps (20 s), ending once c is no longer right of b, which happens
        // only after b too has been moved behind c.
        for (int i = 0; i < 40 && c.Position > b.Position; i++)
            Engine.Step(0.5f);
        Assert.Equal(c.RightPoint, a.LeftPoint, 4);
        Assert.Equal(a.RightPoint, b.LeftPoint, 4);
        // b drew a new size when it was sent to the back.
        Assert.NotEqual(size, b.Size);
        // Worked value: had b.Size become 1.6, the x scale would be (1.6 + 2.56) / 0.32 = 13.
        Assert.Equal((b.Size + 2.56f) / 0.32f, b.Sprite.localScale.x, 3);
    }

    [Fact]
    public void HorizontalScrollItemMovesFromItsAwakePosition()
    {
        Engine.Reset();
        var go = new GameObject("item");
        go.transform.localPosition = new Vector3(3f, 1f, 0f);
        var item = go.AddComponent<HorizontalScrollItem>();
        item.Position = 5f;
        Assert.Equal(new Vector3(5f, 1f, 0f), go.transform.localPosition);
        // Distance is measured from the x that Awake saw: 5 - 3 = 2, while y stays at 1.
        Assert.Equal(2f, item.Distance);
    }

    [Fact]
    public void WorldCanvasScalerFollowsScreenAspect()
    {
        Engine.Reset();
        // An 800 x 400 screen has an aspect of 2.
        Screen.width = 800;
        Screen.height = 400;
        var scaler = Make<WorldCanvasScaler>("canvas");
        var rect = scaler.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(1f, 10f);
        Engine.Step(0.1f);
        // Without a camera, the height of 10 is kept and the width follows it: 10 × 2 = 20.
        Assert.Equal(new Vector2(20f, 10f), rect.sizeDelta);

        scaler.Camera = Make<Camera>("camera");
        scaler.Camera.orthographicSize = 3f;
        Engine.Step(0.1f);
        // With a camera, the height becomes twice its orthographic size, 6, and the width 6 × 2 =
        // 12.
        Assert.Equal(new Vector2(12f, 6f), rect.sizeDelta);
    }

    [Fact]
    public void ColorModifierColoursRendererAndChildModifiers()
    {
        Engine.Reset();
        var root = Make<SpriteRenderer>("root");
        var child = Make<SpriteRenderer>("child", root.transform);
        var grandchild = Make<SpriteRenderer>("grandchild", child.transform);
        grandchild.gameObject.AddComponent<ColorModifier>();
        child.gameObject.AddComponent<ColorModifier>();
        var mod = root.gameObject.AddComponent<ColorModifier>();

        // Setting the root's Color is expected to reach every renderer below that carries a
        // ColorModifier, two levels down.
        mod.Color = Color.red;
        Assert.Equal(Color.red, root.color);
        Assert.Equal(Color.red, child.color);
        Assert.Equal(Color.red, grandchild.color);
    }

    [Fact]
    public void AlphaModifierAndAntiphaseSetClampedAlphaOnChildren()
    {
        Engine.Reset();
        var root = Make<Image>("root");
        var same = Make<SpriteRenderer>("same", root.transform);
        var anti = Make<SpriteRenderer>("anti", root.transform);
        same.gameObject.AddComponent<AlphaModifier>();
        anti.gameObject.AddComponent<AlphaAntiphase>();
        var mod = root.gameObject.AddComponent<AlphaModifier>();

        mod.Alpha = 0.8f;
        mod.AlphaMaster = 0.5f;
        // Worked value: 0.8 × 0.5 = 0.4, on both the root Image and the same-phase child.
        Assert.Equal(0.4f, root.color.a, 4);
        Assert.Equal(0.4f, same.color.a, 4);
        // The antiphase child fits (1 - 0.8) × 0.5 = 0.1 here; with the master of 3 below, it fits
        // (1 - 0.8) × 3 = 0.6.
        Assert.Equal(0.1f, anti.color.a, 4);
        mod.AlphaMaster = 3f;
        // 0.8 × 3 = 2.4, which is clamped to 1.
        Assert.Equal(1f, root.color.a);
        Assert.Equal(0.6f, anti.color.a, 4);
    }

    [Fact]
    public void AlphaCopierMirrorsItsMainEachFrame()
    {
        Engine.Reset();
        var main = Make<AlphaModifier>("main");
        var go = new GameObject("copy");
        // Kept inactive so AlphaMain is set before the copier's Awake.
        go.SetActive(false);
        var copier = go.AddComponent<AlphaCopier>();
        copier.AlphaMain = main;
        go.SetActive(true);

        main.Alpha = 0.3f;
        main.AlphaMaster = 0.5f;
        Engine.Step(0.1f);
        // Alpha is copied as it is, yet the renderer is expected at 0.3 × 0.5 = 0.15, so the
        // main's master factor is included.
        Assert.Equal(0.3f, copier.Alpha);
        Assert.Equal(0.15f, go.GetComponent<SpriteRenderer>().color.a, 4);
    }

    [Fact]
    public void AlphaBlinkerVariesAlphaUntilMasterIsZero()
    {
        Engine.Reset();
        var blinker = Make<SpriteRenderer>("blink").gameObject.AddComponent<AlphaBlinker>();
        var seen = new HashSet<float>();
        for (int i = 0; i < 20; i++)
        {
            Engine.Step(0.1f);
            seen.Add(blinker.Alpha);
        }
        // More than 10 distinct values in 20 frames shows that the alpha keeps changing rather
        // than toggling between two values.
        Assert.True(seen.Count > 10);

        // A master of zero freezes Alpha and leaves the renderer fully transparent.
        blinker.AlphaMaster = 0f;
        var alpha = blinker.Alpha;
        for (int i = 0; i < 20; i++)
            Engine.Step(0.1f);
        Assert.Equal(alpha, blinker.Alpha);
        Assert.Equal(0f, blinker.GetComponent<SpriteRenderer>().color.a);
    }
}
