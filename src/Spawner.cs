/*
 * Manages the target points of a round from a fixed pool, PointsStack: Seed activates a free point
 * with a random type, size, lifetime, armor and position, keeping at most MaxPoinsInSameTime
 * active at once. Hits arrive through OnPickupAction and expiry through RemoveLifeFromPoints; both
 * lower the active count and seed again, and hits also feed ScoreManager, hit particles and
 * RoundStats. Slow-time and extra-time bonus points are offered by chance with per-round limits,
 * and Reset clears their state. Start must run before Init, because it subscribes the events,
 * sizes _unvaliablePositions and computes the percent steps Seed relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameManager GameManager;
    public ScoreManager ScoreManager;

    public List<HitParticles> ParticlesStack;

    public int MaxPoinsInSameTime = 3;
    /// <summary>
    /// Percent weights for how many points a reseed adds: entry i is the weight for i + 1 points,
    /// so the defaults give 2 points half of the time.
    /// </summary>
    public List<int> SpawnChanceTable = new List<int>
    {
        20, 50, 30
    };
    public List<PointSettings> PointsTypes = new List<PointSettings>();
    /// <summary>
    /// Each point's index in this list also indexes _unvaliablePositions, so the list must keep the
    /// size it had in Start.
    /// </summary>
    public List<Point> PointsStack = new List<Point>();

    public float MinPointSize = 0.5f;
    public float MaxPointSize = 1.0f;
    public float MinPointLifeTime = 1.5f;
    public float MaxPointLifeTime = 2.5f;

    public int MaxSlowTimesPerRound = 2;
    public float SlowTimeChancePercent = 5.0f;
    public SlowTimePoint SlowTimePoint;

    public float ExtraTimeValue = 1.0f;
    public int ExtraTimePerRound = 10;
    public float ExtraTimeChancePercent = 10.0f;
    public ExtraTimePoint ExtraTimePoint; 

    public float ArmorChancePercent = 25.0f;

    public SpaceRect SpawnRect;
    public float MinNeighborDistance = 5.0f;
    public int MaxAttemptsToFindSpwanPoint = 3;
    public List<Transform> SpawnPointsOnGround = new List<Transform>(); 
    public List<Transform> SpawnPointsOnWire = new List<Transform>(); 
    public List<Transform> SlowTimeSpawnPoints = new List<Transform>(); 

    public RoundStats RoundStats = new RoundStats();

    private int _activePoints;
    private float _pointSizeOnePercent;
    private float _pointLifeTimeOnePercent;
    private bool _slowTime;
    private int _slowTimeInThisRound;
    private bool _extraTime;
    private int _extraTimeInThisRound;
    private int _negativePointsInSameTime;
    /// <summary>
    /// Last spawn position per pool slot, used to keep new spawns apart; it holds where a point
    /// appeared, not where it is now.
    /// </summary>
    private List<Vector2> _unvaliablePositions = new List<Vector2>();

    public void Start()
    {
        foreach (var point in PointsStack)
        {
            point.OnPickupAction += OnPickupAction;
            // One slot per pooled point so Seed can write by index.
            _unvaliablePositions.Add(Vector2.zero);
        }
        GameManager.SlowTimeEndAction += SlowTimeCancel;
        SlowTimePoint.OnPickupAction += OnSlowTimePickupAction;
        SlowTimePoint.OnTimeOutAction += SlowTimeCancel;
        ExtraTimePoint.OnPickupAction += ExtraTimePickupAction;
        ExtraTimePoint.OnTimeOutAction += () =>
        {
            _extraTime = false;
        };

        // One percent of each range; with the defaults that is 0.005 and 0.01, so a roll of 40
        // gives size 0.7 and lifetime 2.1.
        _pointSizeOnePercent = (MaxPointSize - MinPointSize) / 100;
        _pointLifeTimeOnePercent = (MaxPointLifeTime - MinPointLifeTime) / 100;
    }

    public void Init()
    {
        //Reset round statistics
        RoundStats.Reset();

        //Seed points after start.
        ReSeed();
    }

    /// <summary>
    /// Returns every pooled point and both bonus points to idle and zeroes the per-round bonus
    /// counters; slow time is cancelled on the points only if it was on.
    /// </summary>
    public void Reset()
    {
        _activePoints = 0;
        _negativePointsInSameTime = 0;

        foreach (var point in PointsStack)
        {
            point.Reset();
        }

        if (_slowTime)
        {
            PointsStack.ForEach(x => x.CancelSlowTime());
        } 

        SlowTimePoint.Reset();
        _slowTime = false;
        _slowTimeInThisRound = 0;

        ExtraTimePoint.gameObject.SetActive(false);
        _extraTime = false;
        _extraTimeInThisRound = 0;
    }

    /// <summary>
    /// Ages each active point by time and resets those whose life reaches zero, without scoring
    /// them.
    /// </summary>
    public void RemoveLifeFromPoints(float time)
    {
        if (_activePoints == 0)
        {
            return;
        }

        foreach (var point in PointsStack)
        {
            if (!point.Active)
            {
                continue;
            }
            point.Life -= time;

            if (point.Life <= 0)
            {
                point.Reset();
                _activePoints--;

                // Value 0 is the point kind limited to one at a time by GetRandomPointSettings, so
                // its counter is lowered here as well.
                if (point.Value == 0)
                {
                    _negativePointsInSameTime--;
                }

                // Once the last point expires a fresh batch is seeded and the loop stops, so
                // points from the batch that sit later in the list are not aged in this same call;
                // otherwise one replacement is seeded while below the cap.
                if (_activePoints == 0)
                {
                    ReSeed();
                    break;
                }

                if (_activePoints < MaxPoinsInSameTime)
                {
                    Seed();
                }
            }
        }
    }

    /// <summary>
    /// Handles a hit: lowers the counts, may offer an extra-time bonus at the hit spot, adds score,
    /// reseeds, resets idle time and records the point type and armor in RoundStats.
    /// </summary>
    private void OnPickupAction(PickupData data)
    {
        _activePoints--;

        if (data.Value == 0)
        {
            _negativePointsInSameTime--;
        }

        DisplayHitParticles(data.Index, data.Position);

        // Extra time is offered only when none is showing, the round limit is not reached, the
        // point had a nonzero value and spawned in the air, and an integer roll of 0 to 99 is
        // below ExtraTimeChancePercent, so 10 gives a 10 percent chance.
        if (!_extraTime &&
            _extraTimeInThisRound < ExtraTimePerRound &&
            data.Value != 0 &&
            data.SpawnType == SpawnType.InAir &&
            UnityEngine.Random.Range(0, 100) < ExtraTimeChancePercent)
        {
            _extraTimeInThisRound++;
            _extraTime = true;
            ExtraTimePoint.Show(data.Position);
        }

        ScoreManager.AddScore(data.Value, data.ComboValue);

        // Seed returns early at the cap, so reseeding after every hit never goes past
        // MaxPoinsInSameTime active points.
        ReSeed();
        GameManager.ResetIdleTime();

        //Update round statistics
        if (data.Index == 0)
        {
            RoundStats.PointType0++;
        }
        else if (data.Index == 1)
        {
            RoundStats.PointType1++;
        }
        else if (data.Index == 2)
        {
            RoundStats.PointType2++;
        }
        else if (data.Index == 3)
        {
            RoundStats.PointType3++;
        }

        if (data.Armored)
        {
            RoundStats.Armors++;
        }
    }

    /// <summary>
    /// Uses the first particle object whose Enabled is true; if there is none, the hit shows no
    /// effect.
    /// </summary>
    private void DisplayHitParticles(int pointType, Vector2 hitPosition)
    {
        //Display explosion for pick up point.
        var particles = ParticlesStack.FirstOrDefault(x => x.Enabled);
        if (particles != null)
        {
            particles.gameObject.transform.localPosition = new Vector3(hitPosition.x, hitPosition.y, 0);
            particles.Show(pointType);
        }
    }

    /// <summary>
    /// Slows every pooled point, active or not, plus the extra-time point; GameManager ends it
    /// later through SlowTimeEndAction.
    /// </summary>
    private void OnSlowTimePickupAction()
    {
        _slowTime = true;
        GameManager.SlowTimeStart();

        //Slow down all points.
        PointsStack.ForEach(x => x.SlowTime(GameManager.SlowTimeValue));
      
        ExtraTimePoint.SlowTime(GameManager.SlowTimeValue);
      
        //Update round statistics
        RoundStats.SlowTime++;
    }

    /// <summary>
    /// Shared by GameManager's end event and the slow-time point timing out, so both ways restore
    /// normal speed the same way and allow a new slow-time roll.
    /// </summary>
    private void SlowTimeCancel()
    {
        _slowTime = false;
        PointsStack.ForEach(x => x.CancelSlowTime());
        ExtraTimePoint.CancelSlowTime();
    }

    private void ExtraTimePickupAction()
    {
        _extraTime = false;
        GameManager.AddTime(ExtraTimeValue);
        RoundStats.ExtraTime++;
    }

    /// <summary>
    /// Draws a count of 1 to 3 and calls Seed that many times; each call stops at the cap by
    /// itself.
    /// </summary>
    private void ReSeed()
    {
        //Add points.
        for (var i = GetRandomReSeedPointsCount(); i > 0; i--)
        {
            Seed();
        }
    }

    private void Seed()
    {
        // At the cap nothing spawns, and the slow-time roll below is skipped too.
        if (_activePoints >= MaxPoinsInSameTime)
        {
            return;
        }

        //Add point.
        var point = PointsStack.FirstOrDefault(x => !x.Active);
        // IndexOf gives -1 when no point is free, but index is only used inside the null check.
        var index = PointsStack.IndexOf(point);
        if (point != null)
        {
            var pointSettings = GetRandomPointSettings();

            var pos = Vector2.zero;
            // Casts 0, 1 or 2 to SpawnType; InAir takes a random spot in SpawnRect, the other two
            // take a ground or wire transform along with its rotation.
            var spawnType = (SpawnType)UnityEngine.Random.Range(0, 3);
            pointSettings.SpawnType = spawnType;
            if (spawnType == SpawnType.InAir)
            {
                pos = GetRandomSpawnPoint(0);
                pointSettings.Rotation = Quaternion.identity;
            }
            else
            {
                var posWithRot = GetRandomSpawnPointFromList(0, spawnType);
                pos = posWithRot.Position;
                pointSettings.Rotation = posWithRot.Rotation;
            }

            // Stores this slot's spawn spot so later spawns keep MinNeighborDistance from it.
            _unvaliablePositions[index] = pos;
            pointSettings.Position = pos;
            point.Spawn(pointSettings);
            _activePoints++;

            if (pointSettings.Value == 0)
            {
                _negativePointsInSameTime++;
            }
        }

        //Try slow time
        if (!_slowTime &&
            _slowTimeInThisRound < MaxSlowTimesPerRound &&
            UnityEngine.Random.Range(0.0f, 100.0f) < SlowTimeChancePercent)
        {
            //Slow time point is displayed instead of any other point
            _slowTime = true;
            // The float roll of 0 to 100 gives about a SlowTimeChancePercent chance on each Seed
            // call that passes the cap check, at most MaxSlowTimesPerRound times a round;
            // _slowTime blocks another one until cancelled.
            _slowTimeInThisRound++;
            
            // Integer Range excludes its upper bound, so the direction is 0 or 1; the spawn spot
            // is always the first entry of SlowTimeSpawnPoints.
            var direction = (MoveDirection)UnityEngine.Random.Range(0, 2);
            SlowTimePoint.Show(SlowTimeSpawnPoints[0].position, direction);
        }
    }

    /// <summary>
    /// Picks a type with weight Chance / 100, then one roll sets both size and lifetime in opposite
    /// directions, so bigger points live shorter.
    /// </summary>
    private PointSettings GetRandomPointSettings()
    {
        //Get normal point type based on probability.
        var point = ProportionHelper.ChooseByRandom(PointsTypes.Select(x => new ProportionValue<PointSettings>()
        {
            Proportion = (double)x.Chance / 100,
            Value = x
        }).ToList());

        //If point is negative point (defecat) and there is pending one, skip this one.
        if (point.Value == 0 && _negativePointsInSameTime >= 1)
        {
            // The one-at-a-time limit on Value 0 points holds only while the first type's Value is
            // not 0.
            point = PointsTypes[0];
        }

        //Randomize sprite size.
        var rndSize = UnityEngine.Random.Range(0.0f, 100.0f);
        point.Size = MinPointSize + (rndSize * _pointSizeOnePercent);
        point.LifeTime = MaxPointLifeTime - (rndSize * _pointLifeTimeOnePercent);

        //Chance for armored point.
        if (point.SpriteName != "Frankie")
        {
            // Integer roll of 0 to 99 below ArmorChancePercent, 25 percent by default; points with
            // the sprite name Frankie skip this roll.
            point.Armor = UnityEngine.Random.Range(0, 100) < ArmorChancePercent;
        }

        return point;
    }

    private int GetRandomReSeedPointsCount()
    {
        // Each entry becomes the count index + 1 with proportion value / 100, e.g. 50 at index 1
        // becomes 0.5 for a count of 2.
        return ProportionHelper.ChooseByRandom(SpawnChanceTable.Select((value, index) => new ProportionValue<int>()
        {
            Proportion = (double)value / 100,
            Value = index + 1
        }).ToList());
    }

    /// <summary>
    /// Draws a random spot in SpawnRect and retries recursively while it lies closer than
    /// MinNeighborDistance to the stored spawn spot of any slot whose GameObject is active; at the
    /// attempt limit the draw is returned unchecked, so the default of 3 allows at most 4 draws.
    /// </summary>
    private Vector2 GetRandomSpawnPoint(int attemp)
    {
        var xRnd = UnityEngine.Random.Range(SpawnRect.Xmin, SpawnRect.Xmax);
        var yRnd = UnityEngine.Random.Range(SpawnRect.Ymin, SpawnRect.Ymax);
        var pos = new Vector2(xRnd, yRnd);

        if (attemp >= MaxAttemptsToFindSpwanPoint)
        {
            return pos;
        }

        //Check if current point distance is enough from other activeted point
        //on their current position.
        for (var i = 0; i < PointsStack.Count; i++)
        {
            if (!PointsStack[i].gameObject.activeSelf)
            {
                continue;
            }

            if (Vector2.Distance(_unvaliablePositions[i], pos) < MinNeighborDistance)
            {
                return GetRandomSpawnPoint(attemp + 1);
            }
        }

        return pos;
    }

    /// <summary>
    /// Same retry scheme over a random transform from the ground list for OnGround and from the
    /// wire list for any other type, returning its position with its rotation.
    /// </summary>
    private Vector2WithRotation GetRandomSpawnPointFromList(int attemp, SpawnType spawnType)
    {
        var list = spawnType == SpawnType.OnGround ?
            SpawnPointsOnGround : SpawnPointsOnWire;
        var transform = list[UnityEngine.Random.Range(0, list.Count)];
        var output = new Vector2WithRotation()
        {
            Position = new Vector2(transform.position.x, transform.position.y),
            Rotation = transform.rotation
        };

        if (attemp >= MaxAttemptsToFindSpwanPoint)
        {
            return output;
        }

        //Check if current point distance is enough from other activeted point
        //on their current position.
        for (var i = 0; i < PointsStack.Count; i++)
        {
            if (!PointsStack[i].gameObject.activeSelf)
            {
                continue;
            }

            if (Vector2.Distance(_unvaliablePositions[i], output.Position) < MinNeighborDistance)
            {
                return GetRandomSpawnPointFromList(attemp + 1, spawnType);
            }
        }

        return output;
    }
}
