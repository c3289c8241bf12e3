// Stand-in for the LeanTween tweening library: moves a GameObject to a position over engine frames,
// with an ease and an on-complete callback.
using System;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeOutExpo
}

public static class LeanTween
{
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = gameObject.AddComponent<LTDescr>();
        tween.Begin(to, time);
        return tween;
    }
}

/// <summary>
/// One running tween: a component on the moved object that removes itself when done.
/// </summary>
public class LTDescr : MonoBehaviour
{
    private Vector3 _from;
    private Vector3 _to;
    private float _time;
    private float _elapsed;
    private LeanTweenType _ease;
    private Action _onComplete;

    internal void Begin(Vector3 to, float time)
    {
        _from = transform.position;
        _to = to;
        _time = time;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        _ease = ease;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
        float k = _ease == LeanTweenType.easeOutCubic ? 1f - (1f - t) * (1f - t) * (1f - t)
            : _ease == LeanTweenType.easeOutExpo ? (t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t))
            : t;
        transform.position = _from + (_to - _from) * k;
        if (t >= 1f)
        {
            Destroy(this);
            if (_onComplete != null)
            {
                _onComplete();
            }
        }
    }
}
