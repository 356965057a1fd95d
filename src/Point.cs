/*
 * Drives a pooled target that shows one of four birds. Spawn copies a PointSettings into the
 * point, picks the bird index from the sprite name and shows optional armor. It also sets a
 * hopping or flying animation by spawn type. A touch on any animation root's HitNotificator calls
 * OnPickup. An armored point needs two touches: the first only breaks the armor. The final touch
 * hides the point, plays that bird's sound and sends PickupData to the subscriber. SlowTime and
 * CancelSlowTime scale every animator and its eye animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Snapshot sent on pickup; Armored tells whether the point spawned with armor, even though it was
/// broken before pickup.
/// </summary>
public struct PickupData
{
    public int Value;
    public int ComboValue;
    public int Index;
    public SpawnType SpawnType;
    public Vector2 Position;
    public bool Armored;

    public PickupData(int value, int comboValue, int index, SpawnType spawnType, Vector2 position, bool armored)
    {
        Value = value;
        ComboValue = comboValue;
        Index = index;
        SpawnType = spawnType;
        Position = position;
        Armored = armored;
    }
}

[Serializable]
public class PointSettings
{
    public int Value;
    public int Chance;
    public string SpriteName;
    public Vector3 Position;
    public Quaternion Rotation;
    public float Size;
    public float LifeTime;
    public int ComboValue;
    public bool Armor;
    public SpawnType SpawnType;
}

public class Point : MonoBehaviour
{
    public Action<PickupData> OnPickupAction;

    public float Life;
    public int Value
    {
        get { return _value; }
    }
    public List<GameObject> Birds;
    public List<Animator> AnimationRoots;
    public bool Active;
    public List<GameObject> GO_Armors;

    private int _index;
    private int _value;
    private int _comboValue;
    private Vector2 _localPosition;
    private SpawnType _spawnType;
    private bool _slowTime;
    private bool _hasArmor;
    private bool _armored;

    public void Start()
    {
        // Subscriptions are made once. The object then deactivates itself, so a point stays hidden
        // until Spawn.
        AnimationRoots.ForEach(x => x.gameObject.GetComponent<HitNotificator>().OnTouchAction += OnPickup);
        this.gameObject.SetActive(false);
        GO_Armors.ForEach(x => x.SetActive(false));
    }

    public void Spawn(PointSettings settings)
    {
        Active = true;
        _value = settings.Value;
        _comboValue = settings.ComboValue;
        _spawnType = settings.SpawnType;
        Life = settings.LifeTime;

        // Names map to indices 0 to 3; any other name keeps the previous _index, which starts at
        // 0.
        if (settings.SpriteName == "Ed")
        {
            _index = 0;
        }

        if (settings.SpriteName == "Bob")
        {
            _index = 1;
        }

        if (settings.SpriteName == "Beckie")
        {
            _index = 2;
        }

        if (settings.SpriteName == "Frankie")
        {
            _index = 3;
        }

        transform.localScale = new Vector3(settings.Size, settings.Size, 1);
        transform.localPosition = settings.Position;
        _localPosition = new Vector2(settings.Position.x, settings.Position.y);
        transform.localRotation = settings.Rotation;

        // Everything is hidden first, so no bird or armor from an earlier spawn stays visible
        // before the chosen index is enabled.
        Birds.ForEach(x => x.SetActive(false));
        GO_Armors.ForEach(x => x.SetActive(false));

        // _armored keeps the spawn state for PickupData, while _hasArmor is consumed by the first
        // touch.
        _armored = _hasArmor = settings.Armor;

        if (_hasArmor)
        {
            GO_Armors[_index].SetActive(true);
        }

        this.gameObject.SetActive(true);
        Birds[_index].SetActive(true);
        // Both bools are cleared, then at most one is set, so spawn types other than OnGround and
        // Sky play neither animation.
        AnimationRoots[_index].SetBool("Hopping", false);
        AnimationRoots[_index].SetBool("Flying", false);

        if (_spawnType == SpawnType.OnGround)
        {
            AnimationRoots[_index].SetBool("Hopping", true);
        }
        else if (_spawnType == SpawnType.Sky)
        {
            AnimationRoots[_index].SetBool("Flying", true);
        }
    }

    public void Reset()
    {
        this.gameObject.SetActive(false);
        Active = false;
    }

    public void SlowTime(float value)
    {
        _slowTime = true;
        AnimationRoots.ForEach(x =>
        {
            x.speed = value;
            x.gameObject.GetComponent<EyesAnimations>().SlowTime(value);
        });
    }

    public void CancelSlowTime()
    {
        // Skips the reset if SlowTime was never applied to this point.
        if (!_slowTime)
        {
            return;
        }
        AnimationRoots.ForEach(x =>
        {
            x.speed = 1;
            x.gameObject.GetComponent<EyesAnimations>().CancelSlowTime();
        });
    }

    public void OnPickup()
    {
        // The first touch on an armored point only removes the armor and plays sound 9; the point
        // stays active and sends nothing.
        if (_hasArmor)
        {
            _hasArmor = false;
            GO_Armors[_index].SetActive(false);
            AudioManager.instance.PlaySfx(9);
            return;
        }

        // Deactivated before the callback, so listeners already see Active as false.
        Reset();

        if (_index == 0)
        {
            AudioManager.instance.PlaySfx(5);
        }

        if (_index == 1)
        {
            AudioManager.instance.PlaySfx(6);
        }

        if (_index == 2)
        {
            AudioManager.instance.PlaySfx(7);
        }

        if (_index == 3)
        {
            AudioManager.instance.PlaySfx(8);
        }

        if (OnPickupAction != null)
        {
            OnPickupAction(new PickupData(_value, _comboValue, _index, _spawnType, _localPosition, _armored));
        }
    }
}
