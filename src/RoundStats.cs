/*
 * Ten mutable per-round integer counters. GameManager fills Score, MaxCombo and Missed at round
 * end, and Reset zeroes all of them.
 */
using UnityEngine;

public class RoundStats
{
    public int Score { get; set; }
    public int PointType0 { get; set; }
    public int PointType1 { get; set; }
    public int PointType2 { get; set; }
    public int PointType3 { get; set; }
    public int SlowTime { get; set; }
    public int ExtraTime { get; set; }
    public int Missed { get; set; }
    public int MaxCombo { get; set; }
    public int Armors { get; set; }

    public void Reset()
    {
        Score = 0;
        PointType0 = 0;
        PointType1 = 0;
        PointType2 = 0;
        PointType3 = 0;
        SlowTime = 0;
        ExtraTime = 0;
        Missed = 0;
        MaxCombo = 0;
        Armors = 0;
    }
}
