/*
 * Lets the player cut chains by dragging the mouse. A press starts a particle line, holding the
 * button moves its end, and release tests the line against the next uncut chain. Chains must be
 * cut in array order. A hit breaks that chain, plays the sound and fades the line yellow, and a
 * miss fades it red. Completion comes from the last chain's break event, not from the cut itself.
 */
using UnityEngine;
using System.Linq;
using Fungus;

public class ChainsMinigame : MiniGameBase
{

    public LinePointer PointerPrefab;
    public Chain[] Chains;
    public AudioClip AudioClip;

    private int _chainNum = 0;
    private LinePointer _currentPointer;
    private Vector3 _cutBegin;
    private Vector3 _cutEnd;

    private void Awake()
    {
        foreach (var chain in Chains) {
            chain.OnChainBreak = CheckChain;
        }
    }
    void Update()
    {
        if (!IngameMenuLayer.IsClickAllowed)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            _cutBegin = GetMousePosition();
            _cutBegin.z = 0f;
            _currentPointer = Instantiate<LinePointer>(PointerPrefab, Vector3.zero, Quaternion.identity, transform);
            _currentPointer.transform.position = _cutBegin;
            _currentPointer.gameObject.SetActive(true);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            CheckCut();
        }
        // This also runs on the press frame, so the line starts with zero length. On the release
        // frame it is false, so the cut ends at the last held position.
        if (Input.GetMouseButton(0))
        {
            _cutEnd = GetMousePosition();
            _cutEnd.z = 0f;

            if (_currentPointer)
            {
                _currentPointer.Draw(_cutBegin, _cutEnd);
            }
        }
    }

    private void CheckCut()
    {
        // Once every chain is cut, further strokes only fade red.
        if (_chainNum >= Chains.Length) {

            if (_currentPointer)
            {
                _currentPointer.StartDestroy(Color.red);
            }

            return;
        }

        if (Chains[_chainNum].IsIntersect(_cutBegin, _cutEnd))
        {
            Chains[_chainNum].BreakChain();
            _chainNum++;

            if (AudioClip != null)
            {
                AudioManager.PlaySound(AudioClip);
            }

            if (_currentPointer)
            {
                _currentPointer.StartDestroy(Color.yellow);
            }
        }
        else {
            if (_currentPointer)
            {
                _currentPointer.StartDestroy(Color.red);
            }
        }
    }

    private void CheckChain(Chain chain)
    {
        if (chain == Chains.Last()) {
            OnComplete();
        }
    }

    void OnMouseUp()
    {
    }

    private Vector3 GetMousePosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
