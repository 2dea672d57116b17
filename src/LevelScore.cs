[System.Serializable]
public class LevelScore
{
    public int LevelID;
    /// <summary>
    /// Best stars won on this level, 0 to 3.
    /// </summary>
    public int StarCount;
}
