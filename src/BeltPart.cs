/*
 * One clickable belt half that remembers its start and sits MoveDistance further along x per step;
 * e.g. step 2 places it 2 × MoveDistance from start.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class BeltPart : MonoBehaviour
{
    public float MoveDistance;
    public Action OnClick;

    private Vector3 _position;
    private void Awake()
    {
        _position = transform.position;
    }

    private void OnMouseUp()
    {
        if (IngameMenuLayer.IsClickAllowed && OnClick != null)
            OnClick();
    }

    public void ToPosition(int position)
    {
        var to = _position;
        to.x += MoveDistance * position;
        transform.position = to;
    }
}
