using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Runs the Game scene: lays a row of tiles each turn, ends the turn once every ball is back, keeps
/// the score and decides the win and game over. GAME_MODE 1 plays level CurrentLevelID, 2 is
/// endless.
/// </summary>
public class LevelController : MonoBehaviour
{
    public const float LAUNCH_X = 4f;
    public const float LAUNCH_Y = -1.31f;
    private const int COLUMNS = 9;
    private const int TOP_ROW = 8;
    private const int EMPTY = -1;
    private const int PICKUP = 6;

    [HideInInspector] public bool gameOver;

    /// <summary>
    /// Tile prefabs by kind: square, triangle, Boom, BoomHor, BoomVer, BoomAll.
    /// </summary>
    [SerializeField] private Tile[] tilePrefabs;
    [SerializeField] private AddShot addShotPrefab;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip ballHitClip;
    [SerializeField] private float timeToSpeedUp = 10f;

    private UIGamePlay uiGamePlay;
    private List<int[]> levelRows;
    private int rowsLaid;
    private int tilesLeft;
    private int turnKills;
    private int score;
    private int maxScore;
    private bool volleyDone;

    private IEnumerator Start()
    {
        Time.timeScale = 1f;
        Player.uiOn = false;
        Player.x3On = false;
        Player.shotAdded = 0;
        uiGamePlay = FindObjectOfType<UIGamePlay>();
        if (GameData.GAME_MODE == 1)
        {
            // Seeded with the level's id, so a level is laid the same each time.
            Random.InitState(GameData.CurrentLevelID);
            levelRows = new List<int[]>();
            int tileCount = 0;
            for (int i = 0; i < 5 + GameData.CurrentLevelID / 2; i++)
            {
                int[] row = MakeRow();
                levelRows.Add(row);
                foreach (int kind in row)
                {
                    if (kind != EMPTY && kind != PICKUP) tileCount++;
                }
            }
            maxScore = 10 * tileCount;
        }
        uiGamePlay.SetScore(score, maxScore, Star());
        Player player = MyPools.GetObject("player").GetComponent<Player>();
        player.transform.position = new Vector3(LAUNCH_X, LAUNCH_Y, 0f);
        player.AddShot(Player.startShotCount);
        LayRow();
        // A frame later the new player has run its Start, so OnTurn finds the HUD.
        yield return null;
        player.OnTurn();
    }

    private void Update()
    {
        // The turn ends once its last ball has been fired and every ball is back.
        if (volleyDone && FindObjectOfType<Shot>() == null) EndTurn();
    }

    public void StartSpeedUp()
    {
        volleyDone = true;
        StartCoroutine(SpeedUp());
    }

    private IEnumerator SpeedUp()
    {
        yield return new WaitForSeconds(timeToSpeedUp);
        Time.timeScale = 2f;
    }

    private void EndTurn()
    {
        volleyDone = false;
        StopAllCoroutines();
        Time.timeScale = 1f;
        Player.x3On = false;
        turnKills = 0;
        // A level won during the turn has nothing left to lay.
        if (gameOver) return;
        bool lost = false;
        foreach (Tile tile in FindObjectsOfType<Tile>())
        {
            tile.MoveDown();
            if (Row(tile.transform) - 1 < 0) lost = true;
        }
        foreach (AddShot addShot in FindObjectsOfType<AddShot>())
        {
            if (Row(addShot.transform) - 1 < 0) addShot.ReturnObject();
            else addShot.transform.DOMoveY(Row(addShot.transform) - 1, 0.2f);
        }
        if (lost)
        {
            // No row is laid on a lost turn, so a continue moves the field up with the top row free.
            gameOver = true;
            uiGamePlay.GameOver(Star(), score);
        }
        else
        {
            LayRow();
            FindObjectOfType<Player>().OnTurn();
        }
    }

    private void LayRow()
    {
        int[] row;
        if (levelRows == null) row = MakeRow();
        else if (rowsLaid < levelRows.Count) row = levelRows[rowsLaid];
        else return;
        rowsLaid++;
        // HP grows with the turn in endless play and with the level's number in level play.
        int hp = levelRows == null ? rowsLaid : GameData.CurrentLevelID + 1;
        for (int x = 0; x < COLUMNS; x++)
        {
            if (row[x] == EMPTY) continue;
            GameObject laid = MyPools.GetObject(row[x] == PICKUP ? addShotPrefab.poolTag : tilePrefabs[row[x]].poolTag);
            laid.transform.position = new Vector3(x, TOP_ROW, 0f);
            if (row[x] == PICKUP) continue;
            laid.GetComponent<Tile>().Setup(hp);
            tilesLeft++;
        }
    }

    /// <summary>
    /// Two to six tiles in random columns, mostly square, some triangle, now and then one of the
    /// four bombs, and one pickup in a free column.
    /// </summary>
    private int[] MakeRow()
    {
        int[] row = new int[COLUMNS];
        for (int x = 0; x < COLUMNS; x++) row[x] = EMPTY;
        int count = Random.Range(2, 7);
        for (int i = 0; i < count; i++)
        {
            int roll = Random.Range(0, 20);
            row[FreeColumn(row)] = roll < 14 ? 0 : roll < 18 ? 1 : Random.Range(2, 6);
        }
        row[FreeColumn(row)] = PICKUP;
        return row;
    }

    private int FreeColumn(int[] row)
    {
        int x = Random.Range(0, COLUMNS);
        while (row[x] != EMPTY) x = Random.Range(0, COLUMNS);
        return x;
    }

    private int Row(Transform t)
    {
        return Mathf.RoundToInt(t.position.y);
    }

    private int Star()
    {
        return levelRows == null ? 0 : Mathf.Min(3, score / maxScore);
    }

    /// <summary>
    /// Each tile destroyed scores 10 times the number destroyed so far this turn.
    /// </summary>
    public void TileDestroyed()
    {
        tilesLeft--;
        turnKills++;
        score += 10 * turnKills;
        uiGamePlay.SetScore(score, maxScore, Star());
        CheckWin();
    }

    /// <summary>
    /// A level is won once its last row is laid and no tile is left: the stars and the next level
    /// are saved.
    /// </summary>
    private void CheckWin()
    {
        if (levelRows == null || rowsLaid < levelRows.Count || tilesLeft > 0 || gameOver) return;
        gameOver = true;
        int star = Star();
        GameScore gameScore = GameData.GameScore;
        LevelScore levelScore = gameScore.levelScores[GameData.CurrentLevelID];
        if (star > levelScore.StarCount) levelScore.StarCount = star;
        GameData.GameScore = gameScore;
        int next = Mathf.Min(GameData.CurrentLevelID + 1, gameScore.levelScores.Count - 1);
        GameData.CurrentLevelUnlockID = Mathf.Max(GameData.CurrentLevelUnlockID, next);
        int stars = 0;
        foreach (LevelScore each in gameScore.levelScores) stars += each.StarCount;
        GameData.Star = stars;
        uiGamePlay.GameWin(star, score);
    }

    /// <summary>
    /// Continue after a loss: the three lowest rows are cleared unscored and the rest move up one.
    /// </summary>
    public void PlayerReSpawn()
    {
        foreach (Tile tile in FindObjectsOfType<Tile>())
        {
            if (Row(tile.transform) < 2)
            {
                tile.ReturnObject();
                tilesLeft--;
            }
            else
            {
                tile.MoveUp();
            }
        }
        foreach (AddShot addShot in FindObjectsOfType<AddShot>()) addShot.transform.DOMoveY(Row(addShot.transform) + 1, 0.1f);
        gameOver = false;
        CheckWin();
        if (!gameOver) FindObjectOfType<Player>().OnTurn();
    }

    /// <summary>
    /// Destroys every tile in the lowest row that holds tiles, scored and with its effects.
    /// </summary>
    public void ItemBoomUse()
    {
        Tile[] tiles = FindObjectsOfType<Tile>();
        int lowest = int.MaxValue;
        foreach (Tile tile in tiles) lowest = Mathf.Min(lowest, Row(tile.transform));
        foreach (Tile tile in tiles)
        {
            if (Row(tile.transform) == lowest) tile.DestroyByBoom();
        }
    }

    public void PlayBallHitSound()
    {
        audioSource.PlayOneShot(ballHitClip);
    }
}
