/// <summary>
/// Serializable record of a ball id and its unlock flag.
/// </summary>
[System.Serializable]
public class BallOwn
{
    public int id;
    public bool isUnlock;
}
