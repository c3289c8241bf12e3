using System.Collections;
using UnityEngine;

/// <summary>
/// A ring of the RotationMinigame, picked by the pointer's distance from the game's centre
/// (between ScalesMinRadius and ScalesMaxRadius). It turns about z at Speed degrees per second to a
/// given angle, the short way round.
/// </summary>
public class RotatingPart : MonoBehaviour
{
    public float SectionAngle = 30;
    public float ScalesMinRadius;
    public float ScalesMaxRadius;
    public float Speed = 180;

    private Coroutine _rotateRoutine;

    public void StopRotate()
    {
        if (_rotateRoutine != null)
        {
            StopCoroutine(_rotateRoutine);
            _rotateRoutine = null;
        }
    }

    /// <summary>
    /// Turns to the nearest whole section, e.g. z 40 with SectionAngle 30 turns to 30.
    /// </summary>
    public void CalculateNearAngle()
    {
        ToAngle(Mathf.RoundToInt(transform.eulerAngles.z / SectionAngle) * SectionAngle);
    }

    public void ToAngle(float angle)
    {
        StopRotate();
        _rotateRoutine = StartCoroutine(RotateRoutine(angle));
    }

    /// <summary>
    /// Speed is read on every frame, so a change while turning takes effect at once.
    /// </summary>
    private IEnumerator RotateRoutine(float angle)
    {
        float z = transform.eulerAngles.z;
        float left = ((angle - z) % 360 + 540) % 360 - 180;
        while (left != 0)
        {
            float step = Mathf.MoveTowards(0, left, Speed * Time.deltaTime);
            left -= step;
            z += step;
            transform.eulerAngles = new Vector3(0, 0, z);
            yield return null;
        }
        _rotateRoutine = null;
    }
}
