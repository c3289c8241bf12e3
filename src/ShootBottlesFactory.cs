using System.Collections;
using UnityEngine;

public class ShootBottlesFactory : ShootTargetFactory
{
    public FlyingBottle[] BottlesPrefabs;
    public int BottlesStack { get; set; }
    public float ThrowDelay;
    public float MaxTorque;
    public float MinThrowForce;
    public float MaxThrowForce;

    private ShootMinigame _shootMinigame;
    private int _bottlesInAir;
    private Coroutine _throwRoutine;

    public override void SetShootMinigame(ShootMinigame minigame)
    {
        BottlesStack = 2;
        base.SetShootMinigame(minigame);
        _shootMinigame = minigame;

        // Set to 1 so the following Throw drops it to 0 and starts the first volley.
        _bottlesInAir = 1;
        _throwRoutine = null;
        Throw();
    }

    public override void Stop()
    {
        base.Stop();
        StopAllCoroutines();
    }

    public void Throw()
    {
        if (!_active) return;
        _bottlesInAir--;

        // A volley still throwing makes up the count itself, so no second one starts.
        if (_bottlesInAir == 0 && _throwRoutine == null)
        {
            // After two good hits, BottlesStack bottles are thrown at once.
            _throwRoutine = StartCoroutine(ThrowRoutine(_shootMinigame.GoodScore >= 2 ? BottlesStack : 1));
        }
    }

    private IEnumerator ThrowRoutine(int bottles)
    {
        yield return new WaitForSeconds(ThrowDelay);

        while (_bottlesInAir < bottles)
        {
            var prefab = BottlesPrefabs[Random.Range(0, BottlesPrefabs.Length)];
            FlyingBottle bottle = Instantiate(prefab);
            bottle.Factory = this;
            bottle.Minigame = _shootMinigame;
            bottle.transform.SetParent(transform.parent);
            bottle.transform.localPosition = transform.localPosition;
            Rigidbody2D rigbody = bottle.GetComponent<Rigidbody2D>();
            rigbody.AddTorque(Random.Range(-MaxTorque, MaxTorque), ForceMode2D.Impulse);
            rigbody.AddForce(transform.localToWorldMatrix.MultiplyVector(Vector3.up) * Random.Range(MinThrowForce, MaxThrowForce), ForceMode2D.Impulse);
            _bottlesInAir++;
            // The count rises as each bottle spawns; a Throw during this loop lowers the count
            // without starting a new volley, and the loop throws again to make it up.
            yield return new WaitForSeconds(ThrowDelay / 2);
        }
        _throwRoutine = null;
    }
}
