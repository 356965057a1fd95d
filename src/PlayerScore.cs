/// <summary>
/// One row of a score table.
/// </summary>
public class PlayerScore
{
    public string Name;
    public int Score;
}
