/*
 * A shooting gallery. While it is active, the crosshair follows the pointer, the gun shifts and
 * tilts with the pointer's offset from screen centre, and each left click made with ammo left and
 * the gun idle fires a shot that uses one Ammo icon. Targets call AddScore; reaching WinScore good
 * or LoseScore bad points, or scoring any point with SendOnEveryScore, ends the game after
 * CheckScoreDelay. Running out of ammo fails the game after CheckAmmoDelay, or with MistakeOnAmmo
 * reports a mistake instead. An unbroken run of ShootingAccuracy good hits can replace the normal
 * win with a Fungus message.
 */
using Fungus;
using System.Collections;
using UnityEngine;

public class ShootMinigame : MiniGameBase
{
    public ShootTargetFactory Factory;
    public int WinScore = 10;
    public int LoseScore = 10;
    public bool MistakeOnAmmo;
    public bool SendOnEveryScore;
    public Transform Gun;
    public Animator GunAnimator;
    public Transform Cross;
    public GameObject UI;
    public GameObject[] Ammo;

    public GameObject FunButton;

    public AudioClip ShotClip;
    public Vector2 MovingOffset;
    public float RotatingOffset;
    public int GoodScore { get; private set; }
    public int BadScore { get; private set; }

    public float CheckAmmoDelay = 0.7f;
    public float CheckScoreDelay = 0.5f;

    public int ShootingAccuracy = 4;
    private float _accuracy;

    public string MessageOnAccuracy;

    private void Awake()
    {
        if(FunButton != null)
            FunButton.SetActive(false);
    }

    private int _ammo;

    private Coroutine _ammoRoutine;
    private Coroutine _scoreRoutine;

    public override void Activate()
    {
        // Ammo resets unless MistakeOnAmmo is set on an inactive game, in which case the spent
        // count carries over into the next round.
        if (!MistakeOnAmmo || Active)
            _ammo = 0;
        _accuracy = 0; 
        base.Activate();
        // CheckAmmo refreshes the icons and starts a new out-of-ammo check, so a game activated
        // with no ammo left ends again after CheckAmmoDelay.
        CheckAmmo();
        GoodScore = 0;
        BadScore = 0;
        // Scores are cleared before the factory starts because the bottle factory reads GoodScore
        // to size its volleys.
        Factory.SetShootMinigame(this);
        UI.SetActive(true);
        GraphicsManager.CursorVisible = false;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        Factory.Stop();
        GraphicsManager.CursorVisible = true;
        Cross.gameObject.SetActive(false);
        UI.SetActive(false);
    }

    private void Update()
    {
        if (!Active) return;
        Cross.gameObject.SetActive(!GraphicsManager.CursorVisible);
        Cross.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Cross.position = new Vector3(Cross.position.x, Cross.position.y, 0);
        // The pointer is mapped to -1..1 across the screen (the right edge gives x = 1), and the
        // parent offset, scaled by pixels per unit over the base screen size, shifts that zero
        // point; MovingOffset and RotatingOffset then scale the result into gun movement and tilt.
        Vector3 parentRelativePosition = (transform.position - Gun.parent.position) * 2;
        parentRelativePosition = new Vector3(parentRelativePosition.x / ImplicitSettings.Instance.BaseScreenSize.x * ImplicitSettings.Instance.PixelsPerUnit,
            parentRelativePosition.y / ImplicitSettings.Instance.BaseScreenSize.y * ImplicitSettings.Instance.PixelsPerUnit, 0);
        Vector3 mouseDiff = new Vector3((Input.mousePosition.x * 2 - Screen.width) / Screen.width, (Input.mousePosition.y * 2 - Screen.height) / Screen.height, 0) + parentRelativePosition;
        Gun.localPosition = new Vector3(mouseDiff.x * MovingOffset.x, mouseDiff.y * MovingOffset.y, 0);
        Gun.localRotation = Quaternion.Euler(0, 0, mouseDiff.x * RotatingOffset);
        // A shot needs spare ammo, clicks allowed and the gun's current clip to be gun_wait, so
        // clicks during the shot animation are ignored.
        if (Active && Input.GetMouseButtonDown(0) && _ammo < Ammo.Length
            && GunAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "gun_wait"
            && IngameMenuLayer.IsClickAllowed)
        {
            GunAnimator.SetTrigger("shot");
            AudioManager.PlaySound(ShotClip);
            _ammo++;
            CheckAmmo();
        }
    }

    private void CheckAmmo()
    {
        for (int i = 0; i < Ammo.Length; i++)
        {
            // Icons from index _ammo onward stay visible; e.g. 2 shots out of 5 hide the first two
            // icons.
            Ammo[i].SetActive(i >= _ammo);
        }

        // Each call restarts the delay, so the out-of-ammo check counts from the last shot.
        if (_ammoRoutine != null)
            StopCoroutine(_ammoRoutine);
        _ammoRoutine = StartCoroutine(CheackAmmoCoroutine());
    }

    private IEnumerator CheackAmmoCoroutine()
    {
        yield return new WaitForSeconds(CheckAmmoDelay);

        if (_ammo >= Ammo.Length)
        {
            if (MistakeOnAmmo)
                OnMistake();
            else
            {
                OnFailed();
            }
        }
    }

    public void AddScore(bool good, int score)
    {
        if (good)
        {
            // _accuracy counts good hits since the last bad one or since activation.
            _accuracy = _accuracy + 1;
            GoodScore += score;
            // With SendOnEveryScore every hit schedules an end; a newer score replaces any pending
            // routine, so only the last one within CheckScoreDelay takes effect.
            if (GoodScore >= WinScore || SendOnEveryScore)
            {
                if (_scoreRoutine != null)
                    StopCoroutine(_scoreRoutine);
                // An accuracy run sends MessageOnAccuracy and deactivates without calling
                // OnComplete.
                if (!string.IsNullOrEmpty(MessageOnAccuracy) && _accuracy >= ShootingAccuracy)
                {
                    _scoreRoutine = StartCoroutine(AccuracyComplete());
                }
                else
                {
                    _scoreRoutine = StartCoroutine(Complete());
                }
            }
        }
        else
        {
            _accuracy = 0;
            BadScore += score;
            if (BadScore >= LoseScore || SendOnEveryScore)
            {
                if (_scoreRoutine != null)
                    StopCoroutine(_scoreRoutine);
                _scoreRoutine = StartCoroutine(Fail());
            }
        }
    }

    private IEnumerator Fail()
    {
        yield return new WaitForSeconds(CheckScoreDelay);
        OnFailed();
    }

    private IEnumerator AccuracyComplete()
    {
        yield return new WaitForSeconds(CheckScoreDelay);
        // Active is checked again because the game may have ended during the delay.
        if (Active) {
            lg(MessageOnAccuracy);
            Deactivate();
        }
    }

    private IEnumerator Complete()
    {
        yield return new WaitForSeconds(CheckScoreDelay);
        OnComplete();
    }

    public override void OnComplete()
    {
        if (!Active) return;
        base.OnComplete();
        Deactivate();
    }

    public override void OnFailed()
    {
        if (!Active) return;
        base.OnFailed();
        Deactivate();
    }

    private void lg(string message)
    {
        SendFungusMessage(message);
    }
}
