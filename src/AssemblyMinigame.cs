/*
 * Runs a puzzle of four signs in four slots, where each sign needs the right number of quarter
 * turns and the right slot. _positions maps each slot to the sign in it, and _rotations counts
 * quarter turns per sign, so slot-based input always goes through _positions. Activate scrambles
 * both instantly, fades in the first step, shows the controls and starts a fail timer. Each click
 * runs an animated rotate or swap, guarded by _busy, that ends in Check. A full match, or Skip,
 * stops the timer and fades into the second step before OnComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using Fungus;

public class AssemblyMinigame : MiniGameBase
{
    public float RotateSpeed;
    public float SwapSpeed;
    public float FadeInSpeed;
    public float FadeOutSpeed;

    public Transform[] Signs;
    public GameObject GUI;

    public AlphaModifier[] Step1FadeIn;
    public AlphaModifier[] Step2FadeOut;
    public AlphaModifier[] Step2FadeIn;

    public int[] TrueRotations;
    public int[] TruePositions;

    private bool _busy;

    public float FailAfterSeconds = 120f;
    private Coroutine _failRoutine;

    /// <summary>
    /// Quarter turns per sign index, kept in 0..3; the count stays with the sign wherever it is
    /// moved.
    /// </summary>
    int[] _rotations = new int[] { 0, 0, 0, 0 };
    /// <summary>
    /// Slot to sign index; it starts as identity, so slot i holds Signs[i].
    /// </summary>
    int[] _positions = new int[] { 0, 1, 2, 3 };
    
    public override void Activate()
    {
        base.Activate();
        // Each round applies one instant rotation of a random slot and one swap of a random
        // adjacent pair, so the scramble only uses moves the player also has.
        for (int i = 0; i < UnityEngine.Random.Range(10, 20); i++)
        {
            Enumerate(RotateSign(UnityEngine.Random.Range(0, 4), true));

            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    Enumerate(SwapSign(0, 1, true));
                    break;
                case 1:
                    Enumerate(SwapSign(1, 2, true));
                    break;
                case 2:
                    Enumerate(SwapSign(2, 3, true));
                    break;
                case 3:
                    Enumerate(SwapSign(3, 0, true));
                    break;
            }
        }

        // An empty fade-out list makes this a plain fade-in; the GUI appears only after it
        // finishes.
        StartCoroutine(FadeThis(new AlphaModifier[] { }, Step1FadeIn, FadeInSpeed, () =>
        {
            GUI.SetActive(true);
        }));

        // Kept so Check or Skip can cancel the timeout before it calls OnFailed.
        _failRoutine = StartCoroutine(WaitRoutine(FailAfterSeconds, OnFailed));
    }

    /// <summary>
    /// Drains an enumerator in one call; with fast set, RotateSign and SwapSign never yield, so
    /// this applies their change at once and skips their Check.
    /// </summary>
    public void Enumerate(IEnumerator ienum)
    {
        while (ienum.MoveNext()) { }
    }

    /// <summary>
    /// Takes a slot index; e.g. after swapping slots 0 and 1, _positions is {1, 0, 2, 3} and slot 0
    /// returns Signs[1].
    /// </summary>
    private Transform GetSign(int position)
    {
        return Signs[_positions[position]];
    }

    public void OnRotateSign(int position)
    {
        if (_busy)
            return;

        StartCoroutine(RotateSign(position));
    }

    public void OnSwapSign(int position)
    {
        if (_busy)
            return;

        switch (position)
        {
            case 0:
                StartCoroutine(SwapSign(0, 1));
                break;
            case 1:
                StartCoroutine(SwapSign(1, 2));
                break;
            case 2:
                StartCoroutine(SwapSign(2, 3));
                break;
            case 3:
                StartCoroutine(SwapSign(3, 0));
                break;
        }
    }

    /// <summary>
    /// Turns the sign in a slot 90 degrees clockwise, so its z angle decreases.
    /// </summary>
    IEnumerator RotateSign(int position, bool fast = false)
    {
        _busy = true;

        var sign = GetSign(position);

        _rotations[_positions[position]]++;
        if (_rotations[_positions[position]] >= 4)
            _rotations[_positions[position]] -= 4;


        float angle = sign.localRotation.eulerAngles.z;
        float newAngle = angle - 90f;

        float step = 0f;

        // The test uses the previous frame's step, starting from 0; with fast set, the loop is
        // skipped.
        while (!fast && angle - step > newAngle)
        {
            step = RotateSpeed * Time.deltaTime;
            angle -= step;
            sign.Rotate(Vector3.back, step);
            yield return null;
        }

        // Rotates by whatever remains, negative if the last frame overshot, so the sign ends
        // exactly 90 degrees from its start; with fast set, the whole 90 is applied here.
        step = angle - newAngle;
        sign.Rotate(Vector3.back, step);

        _busy = false;
        if(!fast)
            Check();
    }

    IEnumerator SwapSign(int pos1, int pos2, bool fast = false)
    {
        _busy = true;

        var sign1 = GetSign(pos1);
        var sign2 = GetSign(pos2);

        // Swaps the two slot entries; a slot swapped with itself keeps its sign.
        (_positions[pos1], _positions[pos2]) = (_positions[pos2], _positions[pos1]);

        var loc1 = sign1.localPosition;
        var loc2 = sign2.localPosition;

        var dir1 = (loc2 - loc1).normalized;
        var dir2 = (loc1 - loc2).normalized;

        var distance = Vector3.Distance(loc1, loc2);

        // Both signs move SwapSpeed units per second toward each other's start; the assignments
        // below remove any overshoot.
        while (!fast && distance > 0f)
        {
            var step = SwapSpeed * Time.deltaTime;

            sign1.localPosition += dir1 * step;
            sign2.localPosition += dir2 * step;

            distance -= step;
            yield return null;
        }

        sign1.localPosition = loc2;
        sign2.localPosition = loc1;

        _busy = false;
        if(!fast)
            Check();
    }

    /// <summary>
    /// Compares the sign in each slot 0..3, and each sign's turn count, with the targets; one
    /// mismatch keeps the game running.
    /// </summary>
    void Check()
    {
        var check = true;

        for (int i = 0; i < 4; i++)
        {
            check = check && _rotations[i] == TrueRotations[i] && _positions[i] == TruePositions[i];
        }

        if (check)
        {
            _busy = true;

            GUI.SetActive(false);
            if (_failRoutine != null)
            {
                StopCoroutine(_failRoutine);
                _failRoutine = null;
            }

            StartCoroutine(FadeThis(Step2FadeOut, Step2FadeIn, FadeOutSpeed, OnComplete));
        }
    }

    /// <summary>
    /// Shows every listed object, then over about 1/speed seconds ramps Unfade alpha from 0 to 1
    /// and Fade alpha from 1 to 0; e.g. speed 2 takes about half a second. The values are then
    /// pinned to exact 0 and 1 before FadeAction runs.
    /// </summary>
    IEnumerator FadeThis(AlphaModifier[] Fade, AlphaModifier[] Unfade, float speed, Action FadeAction)
    {
        foreach (var alpha in Fade)
        {
            if (!alpha.gameObject.activeSelf)
                alpha.gameObject.SetActive(true);
        }

        foreach (var alpha in Unfade)
        {
            if (!alpha.gameObject.activeSelf)
                alpha.gameObject.SetActive(true);
        }

        float path = 0f;
        while (path < 1f)
        {
            path += speed * Time.deltaTime;

            foreach (var alpha in Fade)
                alpha.AlphaMaster = 1f - path;

            foreach (var alpha in Unfade)
                alpha.AlphaMaster = path;

            yield return null;
        }

        foreach (var alpha in Fade)
            alpha.AlphaMaster = 0f;

        foreach (var alpha in Unfade)
            alpha.AlphaMaster = 1f;

        if (FadeAction != null)
            FadeAction.Invoke();
    }

    IEnumerator WaitRoutine(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);

        action();
    }

    public void Skip()
    {
        _busy = true;
        GUI.SetActive(false);

        if (_failRoutine != null)
        {
            StopCoroutine(_failRoutine);
            _failRoutine = null;
        }

        for (int i = 0; i < Signs.Length; i++)
        {
            // At most four quarter turns per slot covers every count 0..3; the test reads the sign
            // currently in slot i.
            for (int j = 0; j < 4; j++)
            {
                if (_rotations[_positions[i]] == TrueRotations[_positions[i]])
                    break;
                Enumerate(RotateSign(i, true));
            }
        }
        for (int i = 0; i < Signs.Length; i++)
        {
            // Swaps through the fast path, slot i with the slot holding its target sign, so the
            // signs reach their target slots without animation before the final fade.
            Enumerate(SwapSign(i, Array.IndexOf(_positions, TruePositions[i]), true));
        }

        StartCoroutine(FadeThis(Step2FadeOut, Step2FadeIn, FadeOutSpeed, OnComplete));
    }
}
