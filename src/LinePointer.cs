/*
 * Shows a stroke as a particle box stretched between two points, then recolors and removes it when
 * the stroke ends.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class LinePointer : MonoBehaviour
{

    private ParticleSystem _ps;
    public bool ScaleEmission = true;
    public float ScaleEmissionRate = 30;
    public float ScaleEmissionMinRate = 30;
    public bool IsActive = true;

    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Centers the box between the points, sets its height to their distance and turns its local up
    /// toward the right-hand end. E.g. (0,0) to (2,0) gives height 2, a -90 degree turn and, with
    /// the defaults, emission max(30, 60) = 60.
    /// </summary>
    public void Draw(Vector3 p1, Vector3 p2)
    {
        if (!IsActive)
            return;

        var center = (p1 + p2) / 2;
        transform.position = center;

        var shape = _ps.shape.box;
        shape.y = (p1 - p2).magnitude;
        var shapeModule = _ps.shape;
        shapeModule.box = shape;

        if (ScaleEmission)
        {
            var emission = _ps.emission;
            emission.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Max(ScaleEmissionMinRate, ScaleEmissionRate * shape.y));
        }

        // Picking the end with the larger x keeps the angle from up within 0..180, so the negative
        // turn is clockwise.
        var diffDirection = (p1.x > p2.x ? p1 : p2) - center;

        transform.rotation = Quaternion.AngleAxis(-Vector3.Angle(diffDirection, Vector3.up), Vector3.forward);
    }

    public void StartDestroy(Color color)
    {
        IsActive = false;
        StartCoroutine(DestroyParticles(color));
    }

    /// <summary>
    /// Recolors live particles and stops emitting, then destroys the object once the last particle
    /// is gone.
    /// </summary>
    IEnumerator DestroyParticles(Color color)
    {
        var particles = new ParticleSystem.Particle[_ps.particleCount];
        _ps.GetParticles(particles);
        for (var i = 0; i < particles.Length; i++)
        {
            particles[i].color = color;
        }
        _ps.SetParticles(particles, particles.Length);

        _ps.startColor = color;
        _ps.Stop();
        while (_ps.particleCount > 0)
        {
            yield return null;
        }

        Destroy(_ps.gameObject);

        yield return null;
    }
}
