/*
 * A rune-placing puzzle in which real and fake runes start in a stack grid. Each drag release
 * snaps the rune into the stack cell under it or into the nearest pentagram slot within
 * PentaxCellRadius, swapping with any rune already there; otherwise the rune goes back to its last
 * position. Slots are taken from the real runes' scene positions at Awake, so each real rune's
 * starting point is its required slot, and the game completes once every slot holds its required
 * rune. Activate starts a fail timer that OnComplete and Skip cancel, and Help and Skip move
 * required runes into slots.
 */
using Fungus;
using UnityEngine;
using System.Linq;

public class RunesCircleMinigame : MiniGameBase
{
    public float PentaxCellRadius = 1;

    public DraggableRune[] Runes;
    public DraggableRune[] FakeRunes;

    [Space(10)]
    public Transform RuneStackStart;
    public StackType RunesStackType;
    [Range(0, 5)]
    public int StackCollumns = 2;
    public float StackCellWidth = 1.4f;
    public float StackCellHeight = 1.4f;
    public float FailAfterSeconds = 120;

    /// <summary>
    /// One slot per real rune, in Runes order.
    /// </summary>
    protected RunePentaxPosition[] _pentaxPositions;
    /// <summary>
    /// One cell per rune, real runes first and then fakes; each cell records the rune that sits in
    /// it.
    /// </summary>
    protected RuneStackPosition[] _stackPositions;
    protected Rect _stackRect;
    protected int _stackRows;

    private Coroutine _failRutine;

    public enum StackType
    {
        Rectangle,
        Chess
    }

    protected class RunePosition
    {
        public Vector3 Position;
        public DraggableRune CurrentRune;
    }

    protected class RunePentaxPosition : RunePosition
    {
        public DraggableRune RequiredRune;

        public RunePentaxPosition(DraggableRune requiredRune)
        {
            Position = requiredRune.transform.position;
            CurrentRune = null;
            RequiredRune = requiredRune;
        }

        public bool CorrectRune()
        {
            return CurrentRune == RequiredRune;
        }
    }

    protected class RuneStackPosition : RunePosition
    {
        public Rect Cell;

        public RuneStackPosition(DraggableRune currentRune, Vector3 position, float cellWidht, float cellHeight)
        {
            Position = position;
            CurrentRune = currentRune;
            // Rect places its corner at position, so setting center afterwards centres the cell on
            // the rune's spot.
            Cell = new Rect(position, new Vector3(cellWidht, cellHeight));
            Cell.center = position;
            // Creating a cell also moves its rune onto it.
            CurrentRune.transform.position = Position;
        }
    }

    protected void Awake()
    {
        _pentaxPositions = new RunePentaxPosition[Runes.Length];
        _stackPositions = new RuneStackPosition[Runes.Length + FakeRunes.Length];
        CreateAndFillStack();
    }

    /// <summary>
    /// The fail timer starts here; OnComplete and Skip stop it, so a win or a skip never ends in a
    /// later failure.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        _failRutine = StartCoroutine(WaitRoutine(FailAfterSeconds, OnFailed));
    }

    private System.Collections.IEnumerator WaitRoutine(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    protected void CreateAndFillStack()
    {
        int runesCount = Runes.Length + FakeRunes.Length;
        // Rows are rounded up; e.g. 5 runes in 2 columns give 3 rows.
        _stackRows = Mathf.CeilToInt(runesCount / (float)StackCollumns);
        CreateStack(runesCount);

        for (int i = 0; i < Runes.Length; i++)
        {
            var rune = Runes[i];
            // The slot is recorded before GetStackPosition moves the rune into the stack, so it
            // keeps the rune's scene position.
            _pentaxPositions[i] = new RunePentaxPosition(rune);
            _stackPositions[i] = GetStackPosition(rune, i, runesCount);
            rune.OnStopDrag = SetPosition;
        }
        for (int i = Runes.Length; i < runesCount; i++)
        {
            var rune = FakeRunes[i- Runes.Length];
            _stackPositions[i] = GetStackPosition(rune, i, runesCount);
            rune.OnStopDrag = SetPosition;
        }
    }

    protected void CreateStack(int runesCount)
    {
        if (RunesStackType == StackType.Chess)
        {
            // In the Chess layout cells sit in two columns with odd cells half a row lower, so the
            // rect is two cells wide and half a row taller than the runes need.
            Vector2 stackCenter = new Vector2(RuneStackStart.position.x + StackCellWidth * StackCollumns / 2f,
                RuneStackStart.position.y - StackCellHeight * _stackRows / 2f - StackCellHeight / 4);
            _stackRect = new Rect(Vector2.zero, new Vector2(StackCellWidth * 2, StackCellHeight * runesCount / 2f + StackCellHeight / 2));
            _stackRect.center = stackCenter;
        }
        else
        {
            Vector2 stackCenter = new Vector2(RuneStackStart.position.x + StackCellWidth * StackCollumns / 2f,
                RuneStackStart.position.y - StackCellHeight * _stackRows / 2f);
            _stackRect = new Rect(Vector2.zero, new Vector2(StackCellWidth * StackCollumns, StackCellHeight * _stackRows));
            _stackRect.center = stackCenter;
        }
    }

    protected RuneStackPosition GetStackPosition(DraggableRune rune, int cellNum, int total)
    {
        float cellScale = 1f;
        Vector3 result = Vector2.zero;

        if (RunesStackType == StackType.Chess)
        {
            // Even cells go in the left column and odd cells in the right one, half a row lower;
            // e.g. cell 3 sits in column 1, row 1, plus half a row.
            result = new Vector3(RuneStackStart.position.x + StackCellWidth/2 + (cellNum % 2) * StackCellWidth,
            RuneStackStart.position.y - StackCellHeight/2 - (cellNum / 2) * StackCellHeight - (cellNum % 2) * StackCellHeight / 2, 0);
        }
        else
        {
            float topOffset;
            // The Rectangle layout fills each column top to bottom, and cells in the last column
            // are stretched so that its fewer runes fill the full column height; e.g. 5 runes, 2
            // columns and 3 rows give cells 3 and 4 a scale of 3/2 = 1.5, and cell 4 a top offset
            // of 2.25 cell heights.
            if (cellNum / _stackRows == StackCollumns - 1)
            {
                var overflow = _stackRows - (StackCollumns * _stackRows - total);
                cellScale = _stackRows / (float)overflow;
                topOffset = StackCellHeight * cellScale / 2 + (cellNum % _stackRows) * StackCellHeight * cellScale;
            }
            else
            {
                topOffset = StackCellHeight / 2 + (cellNum % _stackRows) * StackCellHeight;
            }
            result = new Vector3(
                RuneStackStart.position.x + StackCellWidth / 2 + (cellNum / _stackRows) * StackCellWidth,
                RuneStackStart.position.y - topOffset, 0);
        }
        // The cell height carries the same scale, so stretched cells still cover their whole area
        // for hit tests.
        return new RuneStackPosition(rune, result, StackCellWidth, StackCellHeight * cellScale);
    }

    protected void SetPosition(DraggableRune rune)
    {
        // Runs when a rune's drag ends; with no target the rune returns to LastPosition and no
        // ownership changes.
        var near = GetNearPosition(rune);
        if (near == null)
        {
            rune.MoveToPosition(rune.LastPosition);
        }
        else
        {
            // The stack cell or slot that the rune was dragged from.
            var previousPosition = GetPreviousPosition(rune);

            // An occupied target swaps: the occupant moves to the dragged rune's old place and the
            // dragged rune takes the target. A drop on its own place leaves the rune there.
            if (near.CurrentRune != null)
            {
                previousPosition.CurrentRune = near.CurrentRune;
                near.CurrentRune = rune;
                previousPosition.CurrentRune.MoveToPosition(previousPosition.Position);
                near.CurrentRune.MoveToPosition(near.Position);
            }
            else
            {
                previousPosition.CurrentRune = null;
                near.CurrentRune = rune;
                rune.MoveToPosition(near.Position);
            }
        }

        // Completion is checked after every release, even one that changed nothing.
        if (IsComplete())
        {
            OnComplete();
        }
    }

    protected RunePosition GetNearPosition(DraggableRune rune)
    {
        // Inside the stack rect only a stack cell can be chosen, so a drop in a gap between cells
        // sends the rune back; outside it the nearest slot is taken if it is closer than
        // PentaxCellRadius.
        if (_stackRect.Contains(rune.transform.position))
        {
            foreach (var position in _stackPositions)
            {
                if (position.Cell.Contains(rune.transform.position))
                    return position;
            }
        }
        else
        {
            var minimalDist = float.MaxValue;
            RunePosition result = null;
            foreach (var d in _pentaxPositions)
            {
                var radius = Vector3.Distance(d.Position, rune.transform.position);
                if (minimalDist > radius)
                {
                    minimalDist = radius;
                    result = d;
                }
            }
            if (PentaxCellRadius > minimalDist)
            {
                return result;
            }
        }
        
        return null;
    }

    protected RunePosition GetPreviousPosition(DraggableRune rune)
    {
        // Stack cells are searched before slots, and the first place recorded as holding the rune
        // is used.
        var result = _stackPositions.FirstOrDefault(p => p.CurrentRune == rune) as RunePosition;
        if (result == null)
        {
            result = _pentaxPositions.FirstOrDefault(p => p.CurrentRune == rune);
        }
        return result;
    }

    public override void OnComplete()
    {
        // Dragging is switched off before completing so that no rune moves once the puzzle is
        // solved.
        CanDrag(false);
        if (_failRutine != null)
        {
            StopCoroutine(_failRutine);
            _failRutine = null;
        }
        base.OnComplete();
    }

    public void Skip()
    {
        CanDrag(false);
        if (_failRutine != null)
        {
            StopCoroutine(_failRutine);
            _failRutine = null;
        }
        for (var i = 0; i < _pentaxPositions.Length; i++)
        {
            DraggableRune rune = _pentaxPositions[i].RequiredRune;
            rune.MoveToPosition(_pentaxPositions[i].Position);
        }
        // Completion comes from this two-second timer rather than from IsComplete.
        StartCoroutine(WaitRoutine(2f, OnComplete));
    }

    public void Help(int count)
    {
        // Random sort keys give a shuffled order of slot indexes; a count above Runes.Length would
        // read past the end of this array.
        var order = Enumerable.Range(0, Runes.Length).OrderBy(p => Random.Range(0, Runes.Length)).ToArray();
        for (var i = 0; i < count; i++)
        {
            RunePentaxPosition p = _pentaxPositions[order[i]];
            DraggableRune rune = _pentaxPositions[order[i]].RequiredRune;
            rune.MoveToPosition(p.Position, rune.Speed / 3);
            // The rune's place, a stack cell or another slot, takes the rune that held the slot, so
            // no rune is left without a place.
            RunePosition previousPosition = GetPreviousPosition(rune);
            previousPosition.CurrentRune = p.CurrentRune;
            // A slot that already holds its required rune needs no move.
            if (p.CurrentRune != null && p.CurrentRune != rune)
                p.CurrentRune.MoveToPosition(previousPosition.Position);
            p.CurrentRune = rune;
        }
    }

    public void CanDrag(bool value)
    {
        // Real and fake runes alike are toggled.
        foreach (var d in Runes.Concat(FakeRunes))
        {
            d.CanDrag(value);
        }
    }

    public void Disable(bool value)
    {
        // Unlike CanDrag, this toggles only the real runes, with the flag inverted.
        foreach (var d in Runes)
        {
            d.CanDrag(!value);
        }
    }

    /// <summary>
    /// Only slots are checked, so fake runes never count; the result is true as soon as each slot
    /// holds its required rune.
    /// </summary>
    public bool IsComplete()
    {
        foreach(var p in _pentaxPositions)
        {
            if (!p.CorrectRune())
                return false;
        }
        return true;
    }
}
