/*
 * Wraps each saved player value as a static property over PlayerPrefs, so every get reads the
 * store and every set writes it at once. A missing key gives a default: GAME_MODE 1, Sound and
 * START_SCREEN_ON on, and 0 for the rest. Bools are kept as 1 or 0. The two JSON properties return
 * a new object on each get, so a change persists only once the object is assigned back through the
 * setter.
 */
using UnityEngine;

/// <summary>
/// The player's saved values, each kept in PlayerPrefs. Ball_Fref and GameScore are stored as JSON,
/// read fresh on every get and written whole on every set.
/// </summary>
public static class GameData
{
    /// <summary>
    /// Sizes a new player's GameScore.
    /// </summary>
    public const int LEVEL_COUNT = 50;

    public static int GAME_MODE
    {
        // With no saved mode, level play is assumed, since LevelController treats 1 as level play.
        get { return PlayerPrefs.GetInt("GAME_MODE", 1); }
        set { PlayerPrefs.SetInt("GAME_MODE", value); }
    }

    public static int Gem
    {
        get { return PlayerPrefs.GetInt("Gem", 0); }
        set { PlayerPrefs.SetInt("Gem", value); }
    }

    public static int Star
    {
        get { return PlayerPrefs.GetInt("Star", 0); }
        set { PlayerPrefs.SetInt("Star", value); }
    }

    public static int Boom
    {
        get { return PlayerPrefs.GetInt("Boom", 0); }
        set { PlayerPrefs.SetInt("Boom", value); }
    }

    public static int X3
    {
        get { return PlayerPrefs.GetInt("X3", 0); }
        set { PlayerPrefs.SetInt("X3", value); }
    }

    public static int HS_Endless
    {
        get { return PlayerPrefs.GetInt("HS_Endless", 0); }
        set { PlayerPrefs.SetInt("HS_Endless", value); }
    }

    public static int CurrentBallID
    {
        get { return PlayerPrefs.GetInt("CurrentBallID", 0); }
        set { PlayerPrefs.SetInt("CurrentBallID", value); }
    }

    public static int CurrentLevelID
    {
        get { return PlayerPrefs.GetInt("CurrentLevelID", 0); }
        set { PlayerPrefs.SetInt("CurrentLevelID", value); }
    }

    public static int CurrentLevelUnlockID
    {
        get { return PlayerPrefs.GetInt("CurrentLevelUnlockID", 0); }
        set { PlayerPrefs.SetInt("CurrentLevelUnlockID", value); }
    }

    public static bool Sound
    {
        // Any stored value other than 1 reads as off, and an absent key reads as on.
        get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
        set { PlayerPrefs.SetInt("Sound", value ? 1 : 0); }
    }

    public static bool START_SCREEN_ON
    {
        get { return PlayerPrefs.GetInt("START_SCREEN_ON", 1) == 1; }
        set { PlayerPrefs.SetInt("START_SCREEN_ON", value ? 1 : 0); }
    }

    /// <summary>
    /// A new player owns ball 0 only, one entry per ball in Data.playerShotsData.
    /// </summary>
    public static BallFref Ball_Fref
    {
        get
        {
            // The saved JSON wins, and the default list below is built only when the key is
            // absent; the get itself saves nothing.
            if (PlayerPrefs.HasKey("Ball_Fref")) return JsonUtility.FromJson<BallFref>(PlayerPrefs.GetString("Ball_Fref"));
            BallFref ballFref = new BallFref();
            // Reads Data.data, so that must be loaded first; with 5 ball entries a new player gets
            // ids 0 to 4, and only 0 is unlocked.
            for (int i = 0; i < Data.data.playerShotsData.Count; i++)
            {
                ballFref.ballOwns.Add(new BallOwn { id = i, isUnlock = i == 0 });
            }
            return ballFref;
        }
        set { PlayerPrefs.SetString("Ball_Fref", JsonUtility.ToJson(value)); }
    }

    /// <summary>
    /// A new player has LEVEL_COUNT levels with no stars.
    /// </summary>
    public static GameScore GameScore
    {
        get
        {
            if (PlayerPrefs.HasKey("GameScore")) return JsonUtility.FromJson<GameScore>(PlayerPrefs.GetString("GameScore"));
            GameScore gameScore = new GameScore();
            for (int i = 0; i < LEVEL_COUNT; i++)
            {
                // The list index equals LevelID, which CheckWin relies on when it indexes by
                // CurrentLevelID.
                gameScore.levelScores.Add(new LevelScore { LevelID = i, StarCount = 0 });
            }
            return gameScore;
        }
        set { PlayerPrefs.SetString("GameScore", JsonUtility.ToJson(value)); }
    }
}
