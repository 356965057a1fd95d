/*
 * Keeps score and combo state. Each positive AddScore refills the combo timer, and GameManager
 * ticks drain it through RemoveComboTime. Reaching combo thresholds in ComboMultipliers advances
 * the combo group and triggers a combo shout. StopCombo pays Combo times the multiplier of the
 * highest threshold reached, updates the best combo, and counts a canceled combo unless the round
 * is over.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScoreManager : MonoBehaviour
{
    public ShoutsManager ShoutsManager;
    public GameUIManager GameUIManager;
    public GameManager GameManager;
    public float ComboTimer = 1;
    public int Score;
    public int Combo;
    public List<ComboMultiplier> ComboMultipliers = new List<ComboMultiplier>();
    
    public float CurrentComboTimer
    {
        get { return _comboTimer; }
    }
    public int MaxCombo
    {
        get { return _maxCombo; }
    }
    public int CanceledCombo
    {
        get { return _canceledCombo; }
    }

    private List<ComboMultiplier> _comboMultipliersReversed;
    private float _comboTimer;
    private int _currentComboGroup;
    private int _maxCombo;
    private int _canceledCombo;

    public void Start()
    {
        // A reversed copy, so that with thresholds listed in ascending order FirstOrDefault finds
        // the highest threshold the combo has reached.
        _comboMultipliersReversed = ComboMultipliers.ToList();
        _comboMultipliersReversed.Reverse();
    }

    public void Reset()
    {
        Score = 0;
        Combo = 0;
        _comboTimer = 0;
        _currentComboGroup = 0;
        _maxCombo = 0;
        _canceledCombo = 0;

        GameUIManager.UpdateComboMeter(0);
        GameUIManager.UpdateComboMultiplier(0);
        GameUIManager.UpdateCombo(0);
        GameUIManager.UpdateScore(0);
        GameUIManager.UpdateTime(GameManager.RoundTime);
    }

    public void AddScore(int points)
    {
        AddScore(points, 0);
    }

    public void AddScore(int points, int combo)
    {
        if (points > 0)
        {
            Score += points;
            Combo += combo;
            _comboTimer = ComboTimer;

            GameUIManager.UpdateScore(Score);
            // The meter is the remaining share of ComboTimer, so it reads 1 right after any
            // scoring.
            GameUIManager.UpdateComboMeter(1f/ComboTimer * _comboTimer);

            // For example, with thresholds 5 (x2) and 10 (x3), reaching Combo 5 moves the group
            // from 0 to 1, shows multiplier 2 and shouts combo group 1. The group never passes
            // Count - 1.
            if (combo > 0 && _currentComboGroup < ComboMultipliers.Count - 1 && Combo >= ComboMultipliers[_currentComboGroup].Combo)
            {
                _currentComboGroup++;
                GameUIManager.UpdateComboMultiplier(ComboMultipliers[_currentComboGroup - 1].Multiplier);
				ShoutsManager.ComboShout(_currentComboGroup);
            }

            if (combo > 0)
            {
                GameUIManager.UpdateCombo(Combo);
            }
        }
        else
        {
            // Zero or negative points end the combo.
            StopCombo();
        }
    }

    public void RemoveComboTime(float time)
    {
        if (_comboTimer > 0)
        {
            _comboTimer -= time;
            if (_comboTimer <= 0)
            {
				StopCombo();
            }
            GameUIManager.UpdateComboMeter(1f/ComboTimer * _comboTimer);
        }
    }

    public void StopCombo(bool gameOver = false)
    {
		if (_currentComboGroup > 0)
		{
			ShoutsManager.ComboShout(0);
		}

        // With Combo 12 and the thresholds above, the reversed list matches 10 first, so the bonus
        // is 3 * 12 = 36. No bonus is paid while the group is still 0.
        int bonus = _currentComboGroup > 0 ? _comboMultipliersReversed.FirstOrDefault(x => Combo >= x.Combo).Multiplier * Combo : 0;
		if (bonus > 0)
		{
			GameUIManager.ShakeScore();
		}

		if (Combo > _maxCombo) 
		{
			_maxCombo = Combo;
		}

        Combo = 0;
        _comboTimer = 0;
        _currentComboGroup = 0;
        Score += bonus;

        GameUIManager.UpdateComboMeter(_comboTimer);
        GameUIManager.UpdateComboMultiplier(0);
        GameUIManager.UpdateCombo(0);
        GameUIManager.UpdateScore(Score);

		// Only stops before the round ends count; GameManager reports this count as
		// RoundStats.Missed.
		if (!gameOver) 
		{
			_canceledCombo++;
		}
    }
}
