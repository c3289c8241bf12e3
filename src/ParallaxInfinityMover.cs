/*
 * Scrolls a row of parallax items endlessly: each frame every item moves by Speed times the frame
 * time, and once the second item's left edge passes -Size/2 the first item is moved to the end and
 * recalculated. UpdatePositions then chains the items edge to edge from one anchor, which is the
 * last item when Speed is positive and the first otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxInfinityMover : MonoBehaviour
{
    public ParallaxItem[] Sprites;
    public float Speed;
    public float Size;

    private List<ParallaxItem> _order;

    private void Awake()
    {
        _order = new List<ParallaxItem>(Sprites);
        _order[Speed > 0 ? _order.Count - 1 : 0].Position = 0;
        UpdatePositions();
    }

    private void UpdatePositions()
    {
        bool goingRight = Speed > 0;

        bool first = true;
        float prevPosition = 0;
        for (int i = goingRight ? _order.Count - 1 : 0; goingRight ? i >= 0 : i < _order.Count; i += goingRight ? -1 : 1)
        {
            var s = _order[i];
            if (first)
            {
                first = false;
            }
            else
            {
                // The item's centre sits half its width past the previous edge; e.g. an edge at 4
                // and width 2 give 5 when chaining rightward and 3 when chaining leftward.
                s.Position = prevPosition + (goingRight ? -s.Size : s.Size) / 2;
            }
            prevPosition = goingRight ? s.LeftPoint : s.RightPoint;
        }
    }

    void Update()
    {
        var speed = Speed * Time.deltaTime;
        foreach (var s in _order)
        {
            s.Position += speed;
        }

        if (_order[1].LeftPoint < -Size / 2)
        {
            var first = _order[0];
            _order.RemoveAt(0);
            _order.Add(first);
            first.Recalculate();
        }

        UpdatePositions();
    }

    private void Move()
    {
        
    }
}
