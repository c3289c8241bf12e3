/*
 * Lets a rune be dragged with the mouse, or moved by code. A press stores the start position and
 * the cursor offset, and dragging keeps that offset. Release hands the rune to OnStopDrag or,
 * without a handler, glides it back. A new move replaces a running one, and dragging and clicks
 * stay off until the rune lands.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class DraggableRune : MonoBehaviour
{

    private Collider2D _collider;
    private Camera _camera;
    private bool _canDrag = true;
    /// <summary>
    /// Holds what CanDrag last set; _canDrag is cleared during moves and restored from this.
    /// </summary>
    private bool _dragAllowed = true;
    private Vector3 _lastPosition;
    private Vector3 _offset;
    private Coroutine _dragCoroutine;

    public Action<DraggableRune> OnStopDrag;
    public float Speed = 3;

    public Vector3 LastPosition
    {
        get { return _lastPosition; }
    }

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
        _camera = Camera.main;
        _canDrag = true;
        _lastPosition = transform.position;
    }

    private void OnMouseDown()
    {
        if (!_canDrag || !IngameMenuLayer.IsClickAllowed)
            return;

        // LastPosition becomes where the latest drag began, which ReturnToLastPosition moves back
        // to.
        _lastPosition = transform.position;
        var pos = _camera.ScreenToWorldPoint(Input.mousePosition);
        pos.z = transform.position.z;
        // Keeps the grab point under the cursor instead of snapping the rune's center to it.
        _offset = transform.position - pos;
    }

    private void OnMouseDrag()
    {
        if (!_canDrag || !IngameMenuLayer.IsClickAllowed)
            return;

        var pos = _camera.ScreenToWorldPoint(Input.mousePosition);
        pos.z = transform.position.z;
        transform.position = pos + _offset;
    }

    private void OnMouseUp()
    {
        if (!_canDrag || !IngameMenuLayer.IsClickAllowed)
            return;

        if (OnStopDrag != null)
        {
            OnStopDrag(this);
        }
        else
        {
            ReturnToLastPosition();
        }
    }

    public void CanDrag(bool value)
    {
        _canDrag = value;
        _dragAllowed = value;
    }

    public void ReturnToLastPosition()
    {
        ClearCoroutine(_dragCoroutine);
        _dragCoroutine = StartCoroutine(MoveCoroutine(_lastPosition, Speed));
    }

    public void MoveToPosition(Vector3 position)
    {
        ClearCoroutine(_dragCoroutine);
        _dragCoroutine = StartCoroutine(MoveCoroutine(position, Speed));
    }

    public void MoveToPosition(Vector3 position, float speed)
    {
        ClearCoroutine(_dragCoroutine);
        _dragCoroutine = StartCoroutine(MoveCoroutine(position, speed));
    }

    void ClearCoroutine(Coroutine coroutine)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    IEnumerator MoveCoroutine(Vector3 position, float speed)
    {
        // Dragging and clicks are disabled for the whole move; when it ends, dragging is as CanDrag
        // last set it.
        _canDrag = false;
        _collider.enabled = false;

        // Velocity is fixed at the start; e.g. 2 units away with speed 3 gives 6 units per second,
        // arriving in about a third of a second at any distance.
        Vector3 velocity = (position - transform.position) * speed;
        var mov = velocity * Time.deltaTime;

        // Stops when less than one frame's step remains; the assignment below lands exactly.
        while (Vector3.Distance(transform.position, position) > mov.magnitude)
        {
            transform.position += mov;
            mov = velocity * Time.deltaTime;
            yield return null;
        }

        transform.position = position;

        _canDrag = _dragAllowed;
        _collider.enabled = true;
    }
}
