/*
 * Runs one thrown bottle that the player breaks by clicking: a click hides the body sprite,
 * reveals the debris sprites, gives each piece a fixed velocity away from the centre of mass and
 * scores one good point. Touching the floor collider or dropping below DestroyHeight calls the
 * factory's Throw and destroys the bottle, playing the break sound only if no click already played
 * it.
 */
using UnityEngine;

public class FlyingBottle : MonoBehaviour
{
    public float DestroyHeight;
    public SpriteRenderer[] Debris;
    public float MinDebrisForce;
    public float MaxDebrisForce;
    public AudioClip BrokeSound;

    public ShootBottlesFactory Factory { get; internal set; }
    public ShootMinigame Minigame { get; internal set; }

    private bool _broken;
    private Vector3[] _debrisForce;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "floor") Rethrow();
    }

    private void OnMouseDown()
    {
        if (!_broken && IngameMenuLayer.IsClickAllowed)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            _debrisForce = new Vector3[Debris.Length];
            var bodyRigidbody = GetComponent<Rigidbody2D>();
            bodyRigidbody.freezeRotation = true;
            for (int i = 0; i < Debris.Length; i++)
            {
                Debris[i].enabled = true;
                // For example, a piece offset (0.2, 0) from the centre of mass with a random roll
                // of 3 gets velocity (3, 0).
                _debrisForce[i] = (Debris[i].transform.localPosition - (Vector3)bodyRigidbody.centerOfMass).normalized * Random.Range(MinDebrisForce, MaxDebrisForce);
            }
            _broken = true;
            AudioManager.PlaySound(BrokeSound);
            Minigame.AddScore(true, 1);
        }
    }

    private void Update()
    {
        if (transform.localPosition.y < DestroyHeight)
        {
            Rethrow();
        }
        if (_broken)
        {
            for (int i = 0; i < Debris.Length; i++)
            {
                Debris[i].transform.Translate(_debrisForce[i] * Time.deltaTime);
            }
        }
    }

    private void Rethrow()
    {
        Factory.Throw();
        if (!_broken)
            AudioManager.PlaySound(BrokeSound);
        Destroy(gameObject);
    }
}
