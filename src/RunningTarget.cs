/*
 * A shooting-gallery target. When clicked while the minigame is active, it slides left
 * FallDistance over FallTime, plays its animation and sound, and adds one good or bad point
 * according to GoodPoints. With FallRestore it then slides back at FallDistance/FallPause per
 * second. _gap tracks the offset still applied, so that Clear and the end of the restore can put
 * the target back exactly.
 */
using System.Collections;
using UnityEngine;

public class RunningTarget : MonoBehaviour
{
    public bool GoodPoints;
    public float FallDistance;
    public float FallTime;
    public float FallPause;
    public bool FallRestore;
    public AudioClip HitSound;

    public ShootJekiFactory Factory { get; internal set; }
    public ShootMinigame Minigame { get; internal set; }

    private float _gap;

    private Coroutine _falling;
    private Animator _animator;

    internal void Clear()
    {
        // Stops a fall still running and undoes any fall offset left over, so the target returns to
        // its upright spot.
        if (_falling != null)
        {
            StopCoroutine(_falling);
        }
        transform.localPosition += new Vector3(_gap, 0, 0);
        _gap = 0;
    }

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnMouseDown()
    {
        if (!IngameMenuLayer.IsClickAllowed || Minigame == null || !Minigame.Active) return;
        // A click is ignored when any collider named front_house lies under the pointer, so
        // targets behind that cover can't be hit.
        RaycastHit2D[] results = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        foreach (var result in results)
        {
            if (result.collider.name == "front_house") return;
        }
        // A new hit restarts the fall from the current offset, and _gap keeps what the stopped
        // fall had already moved.
        if (_falling != null)
        {
            StopCoroutine(_falling);
        }
        _falling = StartCoroutine(Fall());
        _animator.SetTrigger("fall");
        AudioManager.PlaySound(HitSound);
        Minigame.AddScore(GoodPoints, 1);
        return;
    }

    private IEnumerator Fall()
    {
        float gap = 0;
        while (gap < FallDistance)
        {
            // For example, FallDistance 2 and FallTime 0.5 move 4 units per second; the last frame
            // can overshoot FallDistance.
            float offset = FallDistance / FallTime * Time.deltaTime;
            transform.localPosition += new Vector3(-offset, 0, 0);
            gap += offset;
            _gap += offset;
            yield return true;
        }

        if (FallRestore)
        {
            while (_gap > 0)
            {
                yield return true;
                float offset = FallDistance / FallPause * Time.deltaTime;
                transform.localPosition += new Vector3(offset, 0, 0);
                gap -= offset;
                _gap -= offset;
            }
            // This adds back the negative remainder left when the last restore step overshoots, so
            // the offset ends at zero.
            transform.localPosition += new Vector3(_gap, 0, 0);
            _gap = 0;
        }
    }
}
