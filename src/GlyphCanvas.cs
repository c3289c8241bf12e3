using System.Collections;
using Glyphs;
using PNetJson;
using UnityEngine;

/// <summary>
/// The glyph-drawing minigame: a square of Size world units centred on the canvas, on which the
/// player draws the current glyph (from Resources/glyphs) with the mouse, one stroke per press.
/// Once as many strokes as the glyph has are drawn, the drawing is compared with the glyph and the
/// game completes (a match of Threshold or more) or fails and starts a new drawing.
/// </summary>
public class GlyphCanvas : MiniGameBase
{
    public bool Ready;
    public bool ShowExample;
    public bool ShowExampleTrack;

    /// <summary>
    /// Points per second at which the example pen goes along the glyph's strokes.
    /// </summary>
    public float Speed = 20;
    public float PauseTime = 0.5f;

    public float Size = 5;
    /// <summary>
    /// Spacing of the drawn points, in glyph units.
    /// </summary>
    public float Step = 4;
    public float Threshold = 0.7f;

    public Transform ExamplePen;
    public GameObject ExampleTrack;

    private Glyph _currentGlyph;
    private Glyph _drawing;
    private Coroutine _exampleRoutine;

    public void SetCurrentGlyph(string glyphName)
    {
        var glyphs = JSONValue.Parse(Resources.Load<TextAsset>("glyphs").text);
        _currentGlyph = new Glyph(glyphs[glyphName]);
    }

    public void ActiveCanvas()
    {
        gameObject.SetActive(true);
        Activate();
        _drawing = new Glyph(_currentGlyph.TextureSize, Step);
        if (_exampleRoutine != null)
            StopCoroutine(_exampleRoutine);
        _exampleRoutine = ShowExample ? StartCoroutine(ExampleRoutine()) : null;
    }

    private void Update()
    {
        if (ExampleTrack != null)
            ExampleTrack.SetActive(Active && ShowExampleTrack);
        if (!Active || !Ready)
            return;

        if (Input.GetMouseButtonDown(0))
            _drawing.AddFigure();
        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            Vector2 local = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            _drawing.AddPoint((local / Size + Vector2.one / 2) * _currentGlyph.TextureSize);
        }
        if (Input.GetMouseButtonUp(0) && _drawing.Figures == _currentGlyph.Figures)
            Check();
    }

    private void Check()
    {
        _currentGlyph.Rasterize();
        var match = _currentGlyph.Compare(_drawing);
        _drawing.Clear();
        if (match >= Threshold)
        {
            Deactivate();
            OnComplete();
        }
        else
        {
            OnFailed();
        }
    }

    /// <summary>
    /// Moves the pen along each stroke of the glyph, pausing PauseTime between strokes.
    /// </summary>
    private IEnumerator ExampleRoutine()
    {
        ExamplePen.gameObject.SetActive(true);
        for (int i = 0; i < _currentGlyph.Figures; i++)
        {
            foreach (var point in _currentGlyph.GetPoints(_currentGlyph.TextureSize, i))
            {
                ExamplePen.position = transform.position + (Vector3)((point - Vector2.one / 2) * Size);
                yield return new WaitForSeconds(1 / Speed);
            }
            yield return new WaitForSeconds(PauseTime);
        }
        ExamplePen.gameObject.SetActive(false);
        _exampleRoutine = null;
    }
}
