using System.Collections.Generic;

[System.Serializable]
public class GameScore
{
    /// <summary>
    /// One entry per level, in level order.
    /// </summary>
    public List<LevelScore> levelScores = new List<LevelScore>();
}
