/*
 * A chain drawn as a polyline through Points; a cut intersects it if it crosses any segment
 * between consecutive points. BreakChain starts the break animation, and BreakChainEvent reports
 * the chain to OnChainBreak. Gizmos draw the same polyline in the editor.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public partial class Chain : MonoBehaviour
{
    public Transform[] Points;
    private Animator _animator;
    public Action<Chain> OnChainBreak;

    [HideInInspector]
    public bool IsRemoving = false;
    protected void Awake()
    {
        _animator = GetComponent<Animator>();
    }

	void Update ()
    {
    }

    public bool IsIntersect(Vector3 t1, Vector3 t2)
    {
        // A segment with a null end is skipped, so a gap splits the chain; the crossing point
        // itself is not used.
        for (var i = 0; i < Points.Length - 1; i++) {
            if (Points[i] == null || Points[i+1] == null)
                continue;
            var crossPoint = new Vector3();
            if (SegmentIntersect(Points[i].position, Points[i + 1].position, t1, t2, ref crossPoint)) {
                return true;
            }
        }
        return false;
    }

    public void BreakChain()
    {
        IsRemoving = true;
        _animator.SetTrigger("play");
    }

    public void BreakChainEvent()
    {
        if (OnChainBreak != null)
            OnChainBreak(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        if (Points != null && Points.Length > 1)
        {
            for (var i = 0; i<Points.Length - 1; i++)
            {
                if (Points[i] == null || Points[i + 1] == null)
                    continue;

                Gizmos.DrawLine(Points[i].position, Points[i + 1].position);
            }
        }
    }
}
