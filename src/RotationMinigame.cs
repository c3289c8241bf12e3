/*
 * A puzzle of concentric rings turned by dragging. The drag start's distance from the centre picks
 * the ring, each drag step rotates it by the angle the pointer swept around the centre, and
 * releasing snaps it with CalculateNearAngle and checks for a solution. The puzzle is solved when
 * every ring's section spans angle zero; the lock then shows, the main art may fade, and
 * completion is reported after FadeDuration. A timer started on enable fails the game after
 * FailAfterSeconds unless completion or Skip stops it first.
 */
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class RotationMinigame : MiniGameBase, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public float FailAfterSeconds = 120;
    public AlphaModifier MainAlpha;
    public GameObject Lock;
    public RotatingPart[] RotatingParts;

    [Range(0, 10)]
    public float FadeDuration = 0;

    private bool canDrag = true;

    private Vector2 _lastPosition;
    private Vector2 MousePosition { get { return Input.mousePosition; } }
    private RotatingPart _currentPart;
    private AlphaManager _alphaManager;
    private Coroutine _failRoutine;

    // Use this for initialization
    void Awake()
    {
        _alphaManager = new AlphaManager(this);
        _currentPart = null;
        Lock.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Each enable starts a fresh fail timer; the handle is kept so that completion or Skip can
        // cancel it.
        _failRoutine = StartCoroutine(WaitRoutine(FailAfterSeconds, OnFailed));
    }

    private System.Collections.IEnumerator WaitRoutine(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag || !IngameMenuLayer.IsClickAllowed) return;
        _lastPosition = MousePosition;
        var radius = Vector2.Distance(MousePosition, transform.position);
        var part = GetRotatingPart(radius);
        // A drag away from every ring turns none, not the ring of the last drag.
        _currentPart = part;
        if (part == null)
            return;
        _currentPart.StopRotate();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canDrag || !IngameMenuLayer.IsClickAllowed) return;
        if (_currentPart != null)
        {
            _currentPart.CalculateNearAngle();
        }
        CheckComplete();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canDrag || !IngameMenuLayer.IsClickAllowed) return;
        if (_currentPart == null)
            return;
        Vector2 center = transform.position;
        // FromToRotation between the previous and current pointer offsets from the centre gives
        // the swept angle, so a quarter turn of the pointer turns the ring 90 degrees.
        _currentPart.transform.rotation *= Quaternion.FromToRotation(_lastPosition - center, MousePosition - center);
        _lastPosition = MousePosition;
    }

    private void CheckComplete()
    {
        foreach (var part in RotatingParts)
        {
            float angle = part.transform.eulerAngles.z;
            // A ring passes when its section, centred on its z angle, spans zero; e.g. angle 350
            // with SectionAngle 30 gives 335 to 365, shifted to -25 to 5, which passes, while
            // angle 20 gives 5 to 35, which fails.
            float sectionEnd = angle + part.SectionAngle / 2;
            float sectionStart = angle - part.SectionAngle / 2;

            if (sectionEnd > 360 || sectionStart > 360)
            {
                sectionEnd -= 360;
                sectionStart -= 360;
            }
            // One ring off zero ends the check and leaves the game open.
            if (sectionEnd < 0 || sectionStart > 0)
                return;
        }

        Lock.gameObject.SetActive(true);
        // With FadeDuration zero nothing fades and the completion wait below lasts zero seconds.
        if (FadeDuration > 0)
        {
            _alphaManager.Hide(MainAlpha, FadeDuration);
        }
        OnComplete();
    }

    public override void OnComplete()
    {
        if (_failRoutine != null)
        {
            StopCoroutine(_failRoutine);
            _failRoutine = null;
        }
        // base.OnComplete is delayed by FadeDuration so that the fade can finish first.
        StartCoroutine(WaitRoutine(FadeDuration, base.OnComplete));
    }

    private RotatingPart GetRotatingPart(float radius)
    {
        foreach (var part in RotatingParts)
        {
            // Both bounds are exclusive, and if ranges overlap the first matching ring in array
            // order wins.
            if (radius < part.ScalesMaxRadius && radius > part.ScalesMinRadius)
            {
                return part;
            }
        }
        return null;
    }

    public void Skip()
    {
        canDrag = false;
        if (_failRoutine != null)
        {
            StopCoroutine(_failRoutine);
            _failRoutine = null;
        }
        // Dragging stops and the fail timer is cancelled first, so the scripted turn can't be
        // disturbed or end in failure.
        StartCoroutine(SkipRoutine(2f, OnComplete));
    }

    private System.Collections.IEnumerator SkipRoutine(float delay, System.Action action)
    {
        for (int i = 0; i < RotatingParts.Length; i++)
        {
            // Each ring is sent to angle zero at five times its speed, and completion follows two
            // seconds later.
            RotatingParts[i].ToAngle(0);
            RotatingParts[i].Speed = RotatingParts[i].Speed * 5;
        }
        yield return new WaitForSeconds(delay);
        action();
    }
}
