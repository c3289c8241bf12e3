/*
 * Drives one belt made of two halves: a click on the left half loosens it one step, a click on the
 * right tightens it, and both halves move to the new step. Tightening while CanUse is off, or past
 * CorrectPosition, plays the fail animation and calls OnFail. Landing on CorrectPosition plays
 * success and calls OnComplete. OnUse reports every click made while Active, before any change.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Belt : MonoBehaviour
{
    public BeltPart LeftBelt;
    public BeltPart RightBelt;
    
    public bool Active = false;
    public bool CanUse = false;

    public Action OnAnimationEnded;
    public Action<Belt> OnUse;
    public Action<Belt> OnComplete;
    public Action OnFail;

    private Animator _animator;
    private int _currentPosition = 0;
    public int CorrectPosition;
    public int MaxPosition;

    private void Awake()
    {
        // Loosening needs only Active; CanUse gates tightening alone.
        LeftBelt.OnClick = Loosen;
        RightBelt.OnClick = Tighten;
        _animator = GetComponent<Animator>();
    }

    void Loosen()
    {
        if (!Active)
            return;

        if (OnUse != null)
            OnUse(this);

        // At step 0 loosening does nothing beyond the OnUse report.
        if (_currentPosition > 0)
        {
            _currentPosition = _currentPosition - 1;
            LeftBelt.ToPosition(_currentPosition);
            RightBelt.ToPosition(_currentPosition);
        }
    }

    void Tighten()
    {
        if (!Active)
            return;

        if (OnUse != null)
            OnUse(this);

        if (!CanUse)
        {
            _animator.SetTrigger("fail");
            if (OnFail != null)
                OnFail();
            return;
        }

        // Steps stop at MaxPosition; e.g. with CorrectPosition 2 and MaxPosition 3, the second
        // tighten succeeds and a third fails.
        if (_currentPosition < MaxPosition)
        {
            _currentPosition += 1;
            LeftBelt.ToPosition(_currentPosition);
            RightBelt.ToPosition(_currentPosition);


            if (_currentPosition == CorrectPosition)
            {
                _animator.SetTrigger("success");
                if (OnComplete != null)
                    OnComplete(this);
            }

            if (_currentPosition > CorrectPosition)
            {
                _animator.SetTrigger("fail");
                if (OnFail != null)
                    OnFail();
            }
        }
    }

    /// <summary>
    /// Puts both halves back at step 0 without changing Active or CanUse.
    /// </summary>
    public void Release()
    {
        _currentPosition = 0;
        LeftBelt.ToPosition(_currentPosition);
        RightBelt.ToPosition(_currentPosition);
    }

    public void AnimationEnded()
    {
        if (OnAnimationEnded != null)
            OnAnimationEnded();
    }
}
