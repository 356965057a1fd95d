/*
 * Runs a timed round. Start builds a tap recognizer that raycasts touches: a hit sends OnTouch,
 * and a miss breaks the combo and plays sound 13. Begin resets every timer and sets State to
 * Running. The Timer coroutine ticks every TimerTime real seconds but only acts while Running.
 * Each tick drains point life, combo time, the idle timer and the round timer by a step that slow
 * time shrinks. When the round timer reaches zero it stops everything, copies score data into
 * Spawner.RoundStats and raises GameOverAction. Quit performs the same shutdown without stats or
 * the event.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameManager : MonoBehaviour
{
    public Action<RoundStats> GameOverAction;
	public Action SlowTimeEndAction;

    public GameState State;
	
    public int RoundTime = 30;
	public float IdleTime = 3f;
	public float SlowTime = 3f;
	public float SlowTimeValue = 0.5f;
	public float TimerTime = 0.1f;
    public Spawner Spawner;
    public ScoreManager ScoreManager;
    public ShoutsManager ShoutsManager;
    public GameUIManager GameUIManager;
    public GameObject Enviroment;

    private float _roundTimer;
    private float _second;
    private float _idleTimer;
    private float _slowTimer;
    private bool _hurryUpDisplayed;
	private bool _idleDisplayed;
	private float _slowTimeDependedTime;
    private TKAnyTouchRecognizer _tapRecognizer;
    private RaycastHit2D _raycastHit;
    private Ray _ray;
    private int _leyerMask;

    void Start()
    {
        // The recognizer excludes a band 10.5% of screen height; on a 1920-pixel screen that is
        // 201.6 pixels. Touches there never raycast or break the combo.
        float bottomUIMargin = Screen.height * 0.105f;
        _tapRecognizer = new TKAnyTouchRecognizer(new TKRect(0, bottomUIMargin, Screen.width, Screen.height - bottomUIMargin));
        _leyerMask = 1 << LayerMask.NameToLayer("2D_Colliders");

        _tapRecognizer.onEnteredEvent += (r) =>
            {
                _ray = Camera.main.ScreenPointToRay(r.touchLocation());
                _raycastHit = Physics2D.Raycast(_ray.origin, _ray.direction, float.PositiveInfinity, _leyerMask);

                if (_raycastHit.collider != null)
                {
                    _raycastHit.collider.gameObject.SendMessage("OnTouch", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    // Tapping empty space counts as a miss: the combo ends and is counted as
                    // canceled.
                    ScoreManager.StopCombo();
                    AudioManager.instance.PlaySfx(13);
                }
            };

        // Started once and never stopped; between rounds it keeps waiting but skips all work.
        StartCoroutine(Timer());
    }

    public void Begin()
    {
		// All timers are restored before State becomes Running, so the first tick after Begin sees
		// fresh values.
		_slowTimeDependedTime = TimerTime;
		_roundTimer = RoundTime;
        _second = 0;
        _slowTimer = 0;
		_idleTimer = IdleTime;
		_idleDisplayed = false;
        _hurryUpDisplayed = false;

        Enviroment.SetActive(true);
        Spawner.Init();
        // Registered per round; both Quit and round end remove all recognizers from TouchKit.
        TouchKit.addGestureRecognizer(_tapRecognizer);
        ScoreManager.Reset();
        ShoutsManager.Reset();
        GameUIManager.UpdateTime(RoundTime);
        State = GameState.Running;

        AudioManager.instance.PlayMusic(1, AudioPlayMode.FadeIn, 2f, 0.7f);
    }

	/// <summary>
	/// Once the Idle shout has fired, the timer is no longer refilled, so Idle shows at most once
	/// per round.
	/// </summary>
	public void ResetIdleTime()
	{
		if (!_idleDisplayed)
		{
			_idleTimer = IdleTime;
		}
	}

    public void ToogleEnviroment(bool state)
    {
        Enviroment.SetActive(state);
    }

    public void Quit()
    {
        State = GameState.Stoped;
        ScoreManager.StopCombo();
        Spawner.Reset();
        ShoutsManager.Reset();
        ToogleEnviroment(false);
        GameUIManager.UpdateTime(RoundTime);
        TouchKit.removeAllGestureRecognizers();

    }

	/// <summary>
	/// With TimerTime 0.1 and SlowTimeValue 0.5, each tick drains only 0.05 from the game timers
	/// while ticks stay 0.1 real seconds apart.
	/// </summary>
	public void SlowTimeStart()
	{
		_slowTimer = SlowTime;
		_slowTimeDependedTime = TimerTime * SlowTimeValue;
	}

	public void AddTime(float time)
	{
		_roundTimer += time;
		GameUIManager.UpdateTime(_roundTimer);
	}

    private IEnumerator Timer()
    {
        while(true)
        {
			// The real wait is always TimerTime; slow time only changes how much is subtracted per
			// tick.
			yield return new WaitForSeconds(TimerTime);

            if (State == GameState.Running)
            {
				Spawner.RemoveLifeFromPoints(_slowTimeDependedTime);
				ScoreManager.RemoveComboTime(_slowTimeDependedTime);

				_idleTimer -= _slowTimeDependedTime;
				if (!_idleDisplayed && _idleTimer <= 0)
				{
					_idleDisplayed = true;
					ShoutsManager.Shout("Idle");
				}

				_roundTimer -= _slowTimeDependedTime;
                // Fires once per round when under 5 seconds remain, and starts sound 17 looping.
                if (!_hurryUpDisplayed && _roundTimer < 5)
                {
                    _hurryUpDisplayed = true;
                    AudioManager.instance.PlaySfx(16);
					ShoutsManager.Shout("HurryUp");
                    AudioManager.instance.PlaySfx(17, AudioPlayMode.Loop);
                }

                if (_slowTimer > 0)
                {
                    // Slow time counts down in whole TimerTime steps, not scaled ones. With
                    // SlowTime 3 and TimerTime 0.1 it lasts 30 ticks, then the normal step returns
                    // and SlowTimeEndAction is raised.
                    _slowTimer -= TimerTime;

                    if (_slowTimer <= 0)
                    {
						_slowTimeDependedTime = TimerTime;
						if (SlowTimeEndAction != null)
						{
							SlowTimeEndAction();
						}
                    }
                }

                // Accumulates game time so the label refreshes about once per game second. During
                // half-speed slow time that takes 20 ticks; resetting to 0 drops any remainder.
                _second += _slowTimeDependedTime;

                if (_second >= 1)
                {
                    _second = 0;
					GameUIManager.UpdateTime(_roundTimer);
                }

                if (_roundTimer <= 0)
                {
                    State = GameState.Stoped;
                    // Passing true pays out the combo bonus without counting a canceled combo.
                    ScoreManager.StopCombo(true);
                    Spawner.Reset();
                    ShoutsManager.Reset();
                    GameUIManager.UpdateTime(RoundTime);
                    TouchKit.removeAllGestureRecognizers();

                    // Stats are copied after StopCombo, so the score includes the final combo
                    // bonus and MaxCombo includes the last combo.
                    Spawner.RoundStats.Score = ScoreManager.Score;
                    Spawner.RoundStats.MaxCombo = ScoreManager.MaxCombo;
                    Spawner.RoundStats.Missed = ScoreManager.CanceledCombo;
                    
                    if (GameOverAction != null)
                    {
                        GameOverAction(Spawner.RoundStats);
                    }
                }
            }
        }
    }
}
