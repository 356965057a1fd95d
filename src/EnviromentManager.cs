/*
 * Runs the environment's tap input and ambient birds. On UI roots taller than 2048 it lowers the
 * birds on the wire, and on narrow screens it squeezes the pillars and spawn points. It loops a
 * random greeting animation on one wire bird. It raycasts each screen touch onto the 2D_Colliders
 * layer and sends OnTouch to whatever it hits. A touched wire bird plays and records a melody
 * clip. A melody match grants the Genius achievement, and Toogle pauses or resumes the animation
 * loop and the tap input together.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnviromentManager : MonoBehaviour
{
    public MessagesManager MessagesManager;
    public AchievementsManager AchievementsManager;

    public UIRoot UIRoot;
    public GameObject UIEnviromentRoot;
    public GameObject GO_Pillars;
    public GameObject GO_SpawnPoints;
    public Transform Tr_BirdsOnWire;
    public float BirdsOnWire_RandomAnimationMin = 1;
    public float BirdsOnWire_RandomAnimationMax = 10;
    public List<Animator> Animators_BirdsOnWire;
    public List<TouchNotificator> Touches_BirdsOnWire;
    public AudioMelodyManager AudioMelodyManager;

    private TaskQueue _randomTask;
    private bool _animationBirdsOnWireIsPlaying;
    private int _indexBirdsOnWire;
    private TKAnyTouchRecognizer _tapRecognizer;
    private RaycastHit2D _raycastHit;
    private Ray _ray;
    private int _leyerMask;

    void Start()
    {
        // diff is how far the UI root's active height exceeds 2048. For example, 2448 gives 400,
        // which lowers the birds by 400 / 2 / 1000 = 0.2 local units.
        int diff = UIRoot.activeHeight - 2048;
        if (diff > 0)
        {
            Tr_BirdsOnWire.localPosition = new Vector3(Tr_BirdsOnWire.localPosition.x, Tr_BirdsOnWire.localPosition.y - (diff / 2f) / 1000, 0);
        }

        // Each TouchNotificator reports an int, which BirdOnWireTouchAction casts to a MelodyClip.
        Touches_BirdsOnWire.ForEach(x => x.OnTouchAction += BirdOnWireTouchAction);
        PlayRandomAnimationOfBirdsOnWire();

        // Aspect is width over height, so a 1080x1920 portrait screen gives 0.5625 and passes this
        // test. The pillars and spawn points then shrink to 80% width only.
        if (Camera.main.aspect < 0.6)
        {
            GO_Pillars.transform.localScale = new Vector3(GO_Pillars.transform.localScale.x * (.8f), GO_Pillars.transform.localScale.y, 1);
            GO_SpawnPoints.transform.localScale = new Vector3(GO_SpawnPoints.transform.localScale.x * (.8f), GO_SpawnPoints.transform.localScale.y, 1);
        }

        AudioMelodyManager.OnMelodyMismatchEvent += MelodyMismatch;
        AudioMelodyManager.OnMelodyMatchEvent += MelodyMatch;

        float bottomUIMargin = 190f;
        if (diff > 0)
        {
            bottomUIMargin -= diff / 4f;
        }

        _tapRecognizer = new TKAnyTouchRecognizer(new TKRect(0, 0, Screen.width, Screen.height));
        // Single-bit mask, so the raycasts below only hit colliders on the 2D_Colliders layer.
        _leyerMask = 1 << LayerMask.NameToLayer("2D_Colliders");

        // Every touch entering the full-screen rect casts a ray from the main camera through the
        // touch point. The hit object gets OnTouch by SendMessage, which is how HitNotificator
        // components receive taps. A miss does nothing here.
        _tapRecognizer.onEnteredEvent += (r) =>
        {
            _ray = Camera.main.ScreenPointToRay(r.touchLocation());
            _raycastHit = Physics2D.Raycast(_ray.origin, _ray.direction, float.PositiveInfinity, _leyerMask);

            if (_raycastHit.collider != null)
            {
                _raycastHit.collider.gameObject.SendMessage("OnTouch", SendMessageOptions.DontRequireReceiver);
            }
        };

        TouchKit.addGestureRecognizer(_tapRecognizer);
    }

    /// <summary>
    /// Start must have run first, because this stops _randomTask and removes _tapRecognizer.
    /// Passing true starts a fresh animation chain and registers the recognizer again.
    /// </summary>
    public void Toogle(bool state)
    {
        UIEnviromentRoot.SetActive(state);

        if (!state)
        {
            _randomTask.Stop();
            TouchKit.removeGestureRecognizer(_tapRecognizer);
        }
        else
        {
            PlayRandomAnimationOfBirdsOnWire();
            TouchKit.addGestureRecognizer(_tapRecognizer);
        }
    }

    /// <summary>
    /// Self-rescheduling loop: it triggers HelloTrigger on a random bird, waits a random time
    /// between the min and max fields, then calls itself. Each pass stores the new chain in
    /// _randomTask so Toogle(false) can stop the pending one.
    /// </summary>
    void PlayRandomAnimationOfBirdsOnWire()
    {
        _randomTask = TaskManager.main.Start().
                Then(
                    () =>
                    {
                        _animationBirdsOnWireIsPlaying = true;
                        // The int overload of Random.Range excludes the upper bound, so the index
                        // is always a valid list position.
                        _indexBirdsOnWire = Random.Range(0, Animators_BirdsOnWire.Count);
                        Animators_BirdsOnWire[_indexBirdsOnWire].SetTrigger("HelloTrigger");

                    }).
                ThenWaitFor(Random.Range(BirdsOnWire_RandomAnimationMin, BirdsOnWire_RandomAnimationMax)).
                Then(() =>
                    {
                        _animationBirdsOnWireIsPlaying = false;
                        PlayRandomAnimationOfBirdsOnWire();
                    });
    }

    public void BirdOnWireTouchAction(int index)
    {
        AudioMelodyManager.PlayAndRecordClip((MelodyClip)index);
    }

    /// <summary>
    /// The message and sound play on every match. The flag, the PlayerPrefs save and the UI refresh
    /// happen only the first time, while Genius is still false.
    /// </summary>
    void MelodyMatch()
    {
        MessagesManager.ShowAchievementMessage("Genius");

        if (!PersintentDataHandler.current.Achievements.Genius)
        {
            PersintentDataHandler.current.Achievements.Genius = true;
            // The whole achievement set is serialized under one key. Save writes PlayerPrefs to
            // storage immediately.
            PlayerPrefs.SetString(PersintentDataHandler.current.AchievementsPrefsKey, PersintentDataHandler.current.Achievements.Serialize());
            PlayerPrefs.Save();
            AchievementsManager.UpdateAchievemntUI();
        }
        AudioManager.instance.PlaySfx(19);
    }

    void MelodyMismatch()
    {

    }
}
