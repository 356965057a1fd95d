using System.Collections.Generic;

/// <summary>
/// The friends' ranking, best first, with the index of the player's own entry in Scores.
/// </summary>
public class FriendsScore
{
    public List<PlayerScore> Scores = new List<PlayerScore>();
    public int OwnScoreIndex;
}
