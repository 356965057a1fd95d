using System;

/// <summary>
/// A combo tier: reaching Combo hits makes the combo bonus Multiplier points per hit.
/// </summary>
[Serializable]
public class ComboMultiplier
{
    public int Combo;
    public int Multiplier;
}
