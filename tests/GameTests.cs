/*
 * Drives the Game scene through a text command runner ("wait", "aim", "release", "click") and
 * checks gameplay by reading private fields through Play.Field. Each test opens a fresh scene with
 * StartGame, whose callback seeds GameData values such as mode, items, gems and saved stars.
 * EmptyGame also takes every tile and pickup off the field, so the test can lay its own with Lay.
 * A shot is an aim followed by a release. Until polls the level's volleyDone flag in short waits
 * to follow a volley from start to end. Many assertions join several values into one string, so a
 * single comparison reports all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// An expression-bodied property calls Play.Find on every access, so after a restart or a scene
    /// change it returns the current controller.
    /// </summary>
    private static LevelController Level => Play.Find<LevelController>();
    private static UIGamePlay Hud => Play.Find<UIGamePlay>();
    /// <summary>
    /// The tests treat this private flag as true while a fired volley is in progress and false
    /// between turns.
    /// </summary>
    private static bool Volley => F<bool>(Level, "volleyDone");

    private static void Run(params string[] lines)
    {
        foreach (string line in lines) Play.Run(line);
    }

    /// <summary>
    /// Mode 1 is the staged game and shows "STAGE - n"; mode 2 is endless and shows "Endless". The
    /// 0.1 s wait lets the scene start before the test reads it.
    /// </summary>
    private static void StartGame(int mode, Action save = null)
    {
        Play.Start("Game", () =>
        {
            GameData.GAME_MODE = mode;
            save?.Invoke();
        });
        Run("wait 0.1");
    }

    private static void EmptyGame(int mode, Action save = null)
    {
        StartGame(mode, save);
        ClearField();
    }

    /// <summary>
    /// Reads a named field, private ones included, through Play.Field.
    /// </summary>
    private static T F<T>(object o, string field) => Play.Field<T>(o, field);
    private static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    private static void ClearField()
    {
        // Calls ReturnObject on every Tile and AddShot, leaving the player on an empty field.
        foreach (Tile tile in All<Tile>()) tile.ReturnObject();
        foreach (AddShot pickup in All<AddShot>()) pickup.ReturnObject();
    }

    /// <summary>
    /// Takes an object from MyPools by tag and places it at (x, y). Only objects with a Tile
    /// component get the HP, so hp is ignored for pickups. For example, Lay("square", 4, 3, 2) puts
    /// a tile at 4,3 that shows "2".
    /// </summary>
    private static GameObject Lay(string tag, float x, float y, int hp = 1)
    {
        GameObject laid = MyPools.GetObject(tag);
        laid.transform.position = new Vector3(x, y, 0f);
        laid.GetComponent<Tile>()?.Setup(hp);
        return laid;
    }

    /// <summary>
    /// Uses invariant formatting with at most two decimals, so -1.31 prints as "-1.31" and 4.0 as
    /// "4". The expected strings therefore do not depend on culture.
    /// </summary>
    private static string Xy(Vector3 v) => FormattableString.Invariant($"{v.x:0.##},{v.y:0.##}");
    private static string At(Component c) => Xy(c.transform.position);
    /// <summary>
    /// Panels count as shown at "0,0" and as slid away at values such as "0,2000", "0,-200" or
    /// "-1000,0".
    /// </summary>
    private static string Slid(Component panel) => Xy(((RectTransform)panel.transform).anchoredPosition);
    private static string Text(object owner, string field) => F<Text>(owner, field).text;
    private static string Hp(GameObject tile) => F<TextMesh>(tile.GetComponent<Tile>(), "HPtext").text;
    private static string Balls(Player player) => F<TextMesh>(player, "shotCountText").text;
    /// <summary>
    /// Counts active AimDot objects; 0 means no aim line is drawn.
    /// </summary>
    private static int Dots() => Engine.objects.Count(o => o.name == "AimDot" && o.activeInHierarchy);
    private static int StarsOn(object owner) =>
        new[] { "star1ON", "star2ON", "star3ON" }.Count(s => F<Image>(owner, s).gameObject.activeSelf);

    /// <summary>
    /// Only active labels are joined, so labels that a mode hides drop out. The bar fill and star
    /// count are appended only while starArea is active, which the tests show happens in stage
    /// mode.
    /// </summary>
    private static string HudState()
    {
        var texts = new[] { "levelText", "boomCountText", "x3CountText", "scoreText", "scoreTextE", "HStext" }
            .Select(f => F<Text>(Hud, f)).Where(t => t.gameObject.activeInHierarchy).Select(t => t.text);
        string stars = $" | bar {F<Image>(Hud, "scoreBarImage").fillAmount:0.000} | stars {StarsOn(Hud)}";
        return string.Join(" | ", texts) + (F<GameObject>(Hud, "starArea").activeSelf ? stars : "");
    }

    /// <summary>
    /// Makes up to seconds*60 polls with a 0.02 s wait each, so a limit of 1f allows 60 polls and
    /// 1.2 s of waiting. The final assert fails the test on timeout instead of letting it loop
    /// forever.
    /// </summary>
    private static void Until(Func<bool> done, float seconds = 20f)
    {
        for (int frame = 0; frame < seconds * 60 && !done(); frame++) Run("wait 0.02");
        Assert.True(done());
    }

    /// <summary>
    /// By default the shot aims at 4,5, straight above the player's start at x 4.
    /// </summary>
    private static void Shoot(string at = "4 5") => Run("aim " + at, "release");

    /// <summary>
    /// Waits for the volley to begin before waiting for it to end. Checking !Volley right after a
    /// release could pass before the volley has started.
    /// </summary>
    private static void EndVolley()
    {
        Until(() => Volley);
        Until(() => !Volley);
    }

    /// <summary>
    /// The closing 0.3 s wait covers end-of-turn steps; other tests read tile positions only after
    /// this wait.
    /// </summary>
    private static void Turn()
    {
        Shoot();
        EndVolley();
        Run("wait 0.3");
    }

    /// <summary>
    /// Sets the level's StarCount and GameData.Star to the same value, then assigns the score back
    /// through GameData.GameScore.
    /// </summary>
    private static void SaveStars(int level, int stars)
    {
        GameScore saved = GameData.GameScore;
        saved.levelScores[level].StarCount = GameData.Star = stars;
        GameData.GameScore = saved;
    }

    /// <summary>
    /// Each loop uses one Boom, so the seeded Boom count must last until the level ends. gameOver
    /// is checked again before each turn because the Boom itself can end the level.
    /// </summary>
    private static void BoomEachTurnTillOver()
    {
        while (!Level.gameOver)
        {
            Run("click UIGamePlay.ButtonBoom");
            if (!Level.gameOver) Turn();
        }
    }

    [Fact]
    public void HudShowsStageOrEndlessWithHighScoreAndItemCounts()
    {
        // Level IDs start at zero, so ID 4 shows "STAGE - 5". Stage mode shows the item counts,
        // the score and the stars. Endless shows its score and the saved high score instead of the
        // stars.
        StartGame(1, () => { GameData.CurrentLevelID = 4; GameData.Boom = 2; GameData.X3 = 7; });
        string level = HudState();
        StartGame(2, () => GameData.HS_Endless = 900);
        string endless = HudState();
        Assert.Equal(new[] { "STAGE - 5 | x 2 | x 7 | 0 | bar 0.000 | stars 0", "Endless | x 0 | x 0 | 0 | 900" },
            new[] { level, endless });
    }

    [Fact]
    public void LevelFieldIsLaidTheSameEachTimeAndThePlayerHoldsFiftyBalls()
    {
        IEnumerable<ObjectPooling> Laid() => All<ObjectPooling>().Where(o => o is Tile || o is AddShot);
        string Layout() => string.Join(" ", Laid().OrderBy(o => o.transform.position.x)
            .Select(o => o.poolTag + At(o) + (o is Tile ? Hp(o.gameObject) : "")));

        // Player starts at 4,-1.31 with 50 balls. Every laid tile shows HP 4, one more than the
        // level ID, and all objects sit on row y 8. Starting the same level again must give the
        // same layout.
        StartGame(1, () => GameData.CurrentLevelID = 3);
        Player player = All<Player>().Single();
        Assert.Equal("4,-1.31 x50", At(player) + " " + Balls(player));
        Assert.InRange(All<Tile>().Length, 2, 6);
        Assert.Single(All<AddShot>());
        Assert.All(All<Tile>(), t => Assert.Equal("4", Hp(t.gameObject)));
        Assert.All(Laid(), o => Assert.EndsWith(",8", At(o)));
        string first = Layout();

        StartGame(1, () => GameData.CurrentLevelID = 3);
        Assert.Equal(first, Layout());
    }

    [Fact]
    public void AimLineShowsOnlyInsideTheConeAndReleaseFiresTheVolley()
    {
        EmptyGame(2);
        Player player = Play.Find<Player>();
        // Bad coordinates are rejected. A release with no aim fires nothing.
        Assert.StartsWith("unknown command", Program.Run("aim 4 x"));
        Run("release", "wait 0.3");
        Assert.Empty(All<Shot>());
        Run("aim 4 5");
        List<GameObject> line = F<List<GameObject>>(player, "aimBalls").Where(b => b.activeSelf).ToList();
        // Aiming at 4,5 from x 4 draws a vertical dot line whose top lies between y 8 and 8.5.
        Assert.Equal("4", string.Join(" ", line.Select(b => b.transform.position.x).Distinct()));
        Assert.InRange(line.Max(b => b.transform.position.y), 8f, 8.5f);
        // Aim points below the player, at either side at launch height, or above 9.2 draw no dots,
        // and releasing after them fires nothing.
        foreach (string outside in new[] { "4 -2", "8.4 -1.1", "0 -1.1", "4 9.2" })
        {
            Run("aim " + outside);
            Assert.Equal(0, Dots());
        }
        Run("release", "wait 0.3");
        Assert.Empty(All<Shot>());

        // Direction from the player at (4, -1.31) to (6, 5) is (2, 6.31), scaled to speed 15, and
        // every ball gets that velocity. Balls leave one at a time, so after 0.5 s four to six are
        // out and the counter has dropped by that many. After 5 s all 50 are out, the player
        // object is hidden and the counter reads x0.
        Shoot("6 5");
        Run("wait 0.5");
        Shot[] shots = All<Shot>();
        Assert.InRange(shots.Length, 4, 6);
        Assert.Equal("x" + (50 - shots.Length), Balls(player));
        string aim = (new Vector2(2f, 6.31f).normalized * 15f).ToString();
        Assert.All(shots, s => Assert.Equal(aim, s.GetComponent<Rigidbody2D>().velocity.ToString()));
        Run("wait 5");
        Assert.Equal("False x0", $"{player.gameObject.activeSelf} {Balls(player)}");
    }

    [Fact]
    public void BallHitsDamageATileAndItsDeathScores()
    {
        StartGame(1);
        // Each kill adds 10 points, which fills the bar by 10 / (3 * maxScore).
        float bar = 10f / (3 * F<int>(Level, "maxScore"));
        GameObject tile = Lay("square", 4, 3, 2);
        Shoot();
        // The first hit drops HP from 2 to 1, plays the ballHit clip and starts the hit effect.
        // The second hit kills the tile, places a TileDieEffcect at 4,3 and scores 10.
        Until(() => Hp(tile) == "1", 1f);
        Assert.Equal("ballHit", Play.Clips(F<AudioSource>(Level, "audioSource")));
        Assert.True(F<ParticleSystem>(tile.GetComponent<Tile>(), "hitEffect").isPlaying);
        Until(() => !tile.activeSelf, 1f);
        Assert.Equal("4,3", At(All<TileDieEffcect>().Single()));
        Assert.Equal($"STAGE - 1 | x 0 | x 0 | 10 | bar {bar:0.000} | stars 0", HudState());
    }

    [Theory]
    [InlineData("boom", "CF", "4,3||")]
    [InlineData("boomHor", "AB", "|4,3|")]
    [InlineData("boomVer", "D", "||4,4")]
    [InlineData("boomAll", "ABD", "|4,3|4,4")]
    public void BombTileClearsItsBoxRowColumnOrBoth(string bomb, string cleared, string effects)
    {
        EmptyGame(2);
        // Witnesses have HP 5 so the bomb decides which of them go. A (0,3) and B (8,3) share the
        // bomb's row, D (4,6) its column, and C (3,2) and F (3,4) sit diagonally next to it. E
        // (5,5) is outside every area, so it is never cleared.
        var witnesses = new[] { ('A', 0, 3), ('B', 8, 3), ('C', 3, 2), ('D', 4, 6), ('E', 5, 5), ('F', 3, 4) }
            .ToDictionary(w => w.Item1, w => Lay("square", w.Item2, w.Item3, 5));
        GameObject tile = Lay(bomb, 4, 3);
        Shoot();
        Until(() => !tile.activeSelf, 1f);
        Assert.Equal(cleared, string.Concat(witnesses.Where(w => !w.Value.activeSelf).Select(w => w.Key)));
        string Effect<T>() where T : ReturnEffect => string.Join(" ", All<T>().Select(At));
        // The effect string lists box, horizontal and vertical effect positions, separated by "|".
        // The vertical effect appears at 4,4 rather than at the bomb's 4,3.
        Assert.Equal(effects, $"{Effect<BoomDieEffect>()}|{Effect<BoomHorEffect>()}|{Effect<BoomVerEffect>()}");
    }

    [Fact]
    public void PickupBanksABallThatIsPaidOnceNextTurn()
    {
        EmptyGame(2);
        GameObject pickup = Lay("addShot", 4, 3);
        Shoot();
        Until(() => !pickup.activeSelf, 1f);
        // Collecting the pickup only banks it in Player.shotAdded. At volley end the count becomes
        // 51 and the bank resets to 0, and the next turn leaves 51 unchanged.
        Assert.Equal(1, Player.shotAdded);
        EndVolley();
        Assert.Equal("x51", Balls(All<Player>().Single()));
        Assert.Equal(0, Player.shotAdded);
        ClearField();
        Turn();
        Assert.Equal("x51", Balls(All<Player>().Single()));
        Lay("addShot", 4, 3);
        Shoot();
        Until(() => Player.shotAdded == 1, 1f);
        // A restart during the volley that collected a pickup drops the banked ball, and the count
        // is back to 50.
        Run("click UIGamePlay.ButtonPause", "click PanelPause.ButtonRestart", "wait 0.1");
        Assert.Equal("x50", Balls(All<Player>().Single()));
    }

    [Fact]
    public void BallsComeBackToTheFirstLandingThenTilesStepDownUnderANewRow()
    {
        EmptyGame(2);
        GameObject tile = Lay("square", 0, 5, 9);
        Shoot("6 5");
        Until(() => Volley);
        while (All<Shot>().Length > 0)
        {
            // Tiles must not move while any ball is still on the field.
            Assert.Equal(5f, tile.transform.position.y);
            Run("wait 0.02");
        }
        Run("wait 0.3");
        // After the volley the old tile steps down from 5 to 4, and a new row appears at y 8 with
        // HP 2. The player moves to where the first ball landed, near x 6.5 to 6.75 for a shot
        // toward 6,5.
        Assert.Equal(4f, tile.transform.position.y);
        Tile[] row = All<Tile>().Where(t => t.gameObject != tile).ToArray();
        Assert.All(row, t => Assert.Equal("8 2", t.transform.position.y + " " + Hp(t.gameObject)));
        Player player = All<Player>().Single();
        Assert.Equal("x50", Balls(player));
        Assert.EndsWith(",-1.31", At(player));
        Assert.InRange(player.transform.position.x, 6.5f, 6.75f);
        Run("aim 4 5");
        Assert.True(Dots() > 0);
    }

    [Fact]
    public void SkipTurnCallsEveryBallBackAtOnce()
    {
        EmptyGame(2);
        // A nearly flat shot keeps the balls bouncing long enough for the skip button to slide in
        // to 0,85. Skipping clears all shots within 0.7 s, leaves the player at 4,-1.31 with 50
        // balls and slides the button back to 0,-200.
        Shoot("8.5 -0.8");
        Until(() => Volley);
        Run("wait 0.2");
        RectTransform skip = F<RectTransform>(Hud, "SkipTurn");
        Assert.Equal("0,85", Slid(skip));
        Run("click UIGamePlay.ButtonSkipTurn", "wait 0.7");
        Assert.Empty(All<Shot>());
        Player player = All<Player>().Single();
        Assert.Equal("4,-1.31 x50", At(player) + " " + Balls(player));
        Assert.Equal("0,-200", Slid(skip));

        EmptyGame(2);
        // Behind a wall of HP 999 tiles, a skip 0.03 s into the volley still ends the turn with 50
        // balls.
        for (int x = 0; x < 9; x += 2) Lay("square", x, 6, 999);
        Shoot("-0.3 3");
        Until(() => Volley);
        Run("wait 0.03", "click UIGamePlay.ButtonSkipTurn");
        EndVolley();
        Assert.Equal("x50", Balls(All<Player>().Single()));
    }

    [Fact]
    public void BoomItemClearsTheLowestRowWithTilesOrOpensTheShop()
    {
        EmptyGame(2, () => GameData.Boom = 1);
        GameObject pickup = Lay("addShot", 4, 1);
        GameObject[] low = { Lay("square", 2, 2, 9), Lay("triangle", 6, 2, 9) };
        GameObject high = Lay("square", 4, 3, 9);
        // The lowest row that holds tiles is y 2. The pickup at y 1 is not a tile and survives, as
        // does the tile at y 3. Two kills score 10 + 20 = 30 and use up the only Boom.
        Run("wait 0.02", "click UIGamePlay.ButtonBoom");
        Assert.All(low, t => Assert.False(t.activeSelf));
        Assert.True(high.activeSelf && pickup.activeSelf);
        Assert.Equal("30 0 x 0", $"{Text(Hud, "scoreTextE")} {GameData.Boom} {Text(Hud, "boomCountText")}");

        // With no Boom left the button opens the shop on the gem tab and sets uiOn, and aiming
        // then draws no dots.
        Run("click UIGamePlay.ButtonBoom", "wait 0.3");
        Assert.True(high.activeSelf);
        PanelShop shop = Play.Find<PanelShop>();
        Assert.Equal("True 0,0 True", $"{Player.uiOn} {Slid(shop)} {F<GameObject>(shop, "GemTab").activeSelf}");
        Run("aim 4 5");
        Assert.Equal(0, Dots());
    }

    [Fact]
    public void X3ItemAddsTwentyBallsOncePerTurnOrOpensTheShop()
    {
        StartGame(2, () => GameData.X3 = 1);
        Player player = Play.Find<Player>();
        Run("click UIGamePlay.ButtonX3");
        // X3 raises the ball count from 50 to 70, sets x3On, uses up the item and places its
        // effect at the player.
        Assert.Equal("x70 True 0 x 0", $"{Balls(player)} {Player.x3On} {GameData.X3} {Text(Hud, "x3CountText")}");
        Assert.Equal(At(player), At(All<ItemX3Effect>().Single()));
        // A second click in the same turn adds no balls and opens no shop.
        Run("click UIGamePlay.ButtonX3");
        Assert.Equal("False x70", Player.uiOn + " " + Balls(player));

        ClearField();
        Turn();
        // x3On clears after a turn. With no X3 left, the button then opens the shop.
        Assert.False(Player.x3On);
        Run("click UIGamePlay.ButtonX3", "wait 0.3");
        Assert.Equal("True 0,0", Player.uiOn + " " + Slid(Play.Find<PanelShop>()));
    }

    [Fact]
    public void PauseFreezesPlayAndOffersSoundResumeRestartAndHome()
    {
        EmptyGame(2);
        GameObject pickup = Lay("addShot", 4, 3);
        Shoot();
        Until(() => !pickup.activeSelf, 1f);
        Run("click UIGamePlay.ButtonPause");
        PanelPause pause = Play.Find<PanelPause>();
        Shot shot = All<Shot>().First();
        string at = At(shot);
        Run("wait 0.3");
        // Pausing mid-volley sets timeScale to 0, freezes the ball, shows the panel, sets uiOn and
        // plays a click on the HUD's audio source.
        Assert.Equal($"0 {at} 0,0 True", $"{Time.timeScale} {At(shot)} {Slid(pause)} {Player.uiOn}");
        Assert.Equal("click", Play.Clips(F<AudioSource>(Hud, "audioSource")));

        // The sound button flips GameData.Sound, the mixer snapshot and the button icon together.
        string Sound() => $"{GameData.Sound} {AudioMixerSnapshot.current.name} {F<Image>(pause, "buttonSoundImage").sprite.name}";
        Run("click PanelPause.ButtonSound");
        Assert.Equal("False SoundOff soundOff", Sound());
        Run("click PanelPause.ButtonSound");
        Assert.Equal("True SoundOn soundOn", Sound());

        Run("click PanelPause.ButtonResume", "wait 0.3");
        Assert.NotEqual(at, At(shot));
        // Resume restores timeScale 1, the ball moves again, and the panel slides to 0,2000.
        Assert.Equal("1 0,2000 False", $"{Time.timeScale} {Slid(pause)} {Player.uiOn}");

        Run("click UIGamePlay.ButtonPause", "click PanelPause.ButtonRestart", "wait 0.1");
        // Restart and Home both leave timeScale at 1. Restart clears the shots and Home loads the
        // Menu scene.
        Assert.Equal("1 0", Time.timeScale + " " + All<Shot>().Length);

        Run("click UIGamePlay.ButtonPause", "click PanelPause.ButtonHome");
        Assert.Equal("Menu 1", SceneManager.GetActiveScene().name + " " + Time.timeScale);
    }

    [Fact]
    public void WinningALevelSavesStarsAndProgressAndNextPlaysTheNextLevel()
    {
        // Saved stars for level 3 put 2 into the total before play, while level 0 is the one
        // played. The expected star count is min(3, score / maxScore). The total grows by that
        // amount, and the unlocked level moves to 1.
        StartGame(1, () => { GameData.Boom = 9; SaveStars(3, 2); });
        BoomEachTurnTillOver();
        Run("wait 1.5");
        PanelWin win = Play.Find<PanelWin>();
        int star = Math.Min(3, F<int>(Level, "score") / F<int>(Level, "maxScore"));
        Assert.Equal("0,0 STAGE 1 " + Text(Hud, "scoreText"), $"{Slid(win)} {Text(win, "levelText")} {Text(win, "scoreText")}");
        Assert.Equal(star, StarsOn(win));
        Assert.Equal($"{star} {2 + star} 1",
            $"{GameData.GameScore.levelScores[0].StarCount} {GameData.Star} {GameData.CurrentLevelUnlockID}");

        // Next starts stage 2, whose tiles show HP 2, with a fresh 50 balls.
        Run("click PanelWin.ButtonNext", "wait 0.1");
        Assert.Equal("STAGE - 2", Text(Hud, "levelText"));
        Assert.All(All<Tile>(), t => Assert.Equal("2", Hp(t.gameObject)));
        Assert.Equal("x50", Balls(All<Player>().Single()));
    }

    [Fact]
    public void LosingOffersAContinueForGemsThenTheLosePanels()
    {
        EmptyGame(1);
        // One turn steps the HP 99 tile below row 0 and shows the continue panel. With 0 gems,
        // Play On opens the shop instead.
        Lay("square", 0, 0, 99);
        Turn();
        Assert.Equal("0,0", Slid(Play.Find<PanelContinue>()));
        Run("click PanelContinue.ButtonPlayOn", "wait 0.3");
        Assert.Equal("0 0,0", GameData.Gem + " " + Slid(Play.Find<PanelShop>()));
        Run("click PanelShop.ButtonClose", "click PanelContinue.ButtonClose", "wait 0.3");
        PanelLose lose = Play.Find<PanelLose>();
        // Closing the shop and the continue panel shows the lose panel with the stage and a score
        // of 0. Restart hides the panel and clears gameOver.
        Assert.Equal("0,0 STAGE 1 0", $"{Slid(lose)} {Text(lose, "levelText")} {Text(lose, "scoreText")}");
        Run("click PanelLose.ButtonRestart", "wait 0.1");
        Assert.Equal("0,2000 False", $"{Slid(Play.Find<PanelLose>())} {Level.gameOver}");

        EmptyGame(2, () => GameData.HS_Endless = 5);
        Lay("square", 0, 0, 99);
        // In endless mode, killing the HP 1 tile scores 10. That beats the saved high score of 5,
        // so the lose panel shows it as the new high score and saves it.
        Lay("square", 4, 3);
        Turn();
        Run("click PanelContinue.ButtonClose", "wait 0.3");
        var end = Play.Find<PanelLoseEndless>();
        Assert.Equal("0,0 0,2000", Slid(end) + " " + Slid(Play.Find<PanelLose>()));
        Assert.Equal("10 10 10", $"{Text(end, "scoreText")} {Text(end, "HStext")} {GameData.HS_Endless}");
        Run("click PanelLoseEndless.ButtonClose");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ShopSlidesInBetweenVolleysAndItemPacksRefreshTheHud()
    {
        StartGame(2, () => GameData.Gem = 150);
        PanelShop shop = Play.Find<PanelShop>();
        Shoot();
        // During a volley the shop button leaves the panel slid away at -1000,0.
        Run("wait 0.3", "click UIGamePlay.ButtonShop", "wait 0.3");
        Assert.Equal("False -1000,0", Player.uiOn + " " + Slid(shop));
        EndVolley();

        Run("click UIGamePlay.ButtonShop", "wait 0.3");
        Assert.Equal("True 0,0", Player.uiOn + " " + Slid(shop));
        // With 150 gems the first pack costs 100 and sets both item counts to 3. The second
        // purchase changes nothing because 50 gems are not enough.
        Run("click ItemPack.Buy", "click ItemPack.Buy");
        Assert.Equal("50 x 3 x 3", $"{GameData.Gem} {Text(Hud, "boomCountText")} {Text(Hud, "x3CountText")}");
        Run("click PanelShop.ButtonClose", "wait 0.3");
        Assert.Equal("False -1000,0", Player.uiOn + " " + Slid(shop));
    }

    [Fact]
    public void ALongTurnSpeedsUpTenSecondsAfterTheLastBall()
    {
        EmptyGame(2);
        Shoot("8.5 -0.8");
        Until(() => Volley);
        // At 9.9 s after the volley starts the speed is still normal. By 10.1 s, with balls still
        // out, timeScale is 2, and it returns to 1 once the volley ends.
        Run("wait 9.9");
        Assert.Equal(1f, Time.timeScale);
        Run("wait 0.2");
        Assert.Equal("2 True", Time.timeScale + " " + All<Shot>().Any());
        Until(() => !Volley);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GameIsOverOnlyOnceATileStepsBelowRowZero()
    {
        EmptyGame(2);
        GameObject tile = Lay("square", 0, 1, 99);
        Turn();
        // A tile that steps down to row 0 does not end the game and opens no UI. Only the step to
        // -1 sets gameOver.
        Assert.Equal("0 False", tile.transform.position.y + " " + (Level.gameOver || Player.uiOn));
        Turn();
        Assert.Equal("-1 True", tile.transform.position.y + " " + Level.gameOver);
        Shoot();
        Run("wait 0.3");
        // After game over, aiming draws no dots and releasing fires nothing.
        Assert.Equal("0 0", $"{Dots()} {All<Shot>().Length}");
    }

    [Fact]
    public void ContinueForGemsClearsTheLowRowsUnscoredAndPlaysOn()
    {
        EmptyGame(2, () => GameData.Gem = 70);
        GameObject[] low = { Lay("square", 0, 0, 99), Lay("square", 1, 1, 99), Lay("square", 2, 2, 99) };
        GameObject kept = Lay("square", 3, 3, 99), pickup = Lay("addShot", 5, 4);
        Turn();
        Assert.True(Level.gameOver);
        string score = Text(Hud, "scoreTextE");
        // Continuing costs 50 gems (70 to 20) and hides the panel. It clears the tiles on rows 0
        // to 2 without changing the score, leaves the y 3 tile and the y 4 pickup in place, and
        // ends game over.
        Run("click PanelContinue.ButtonPlayOn", "wait 0.3");
        Assert.Equal($"20 0,2000 3,4 {score} False", $"{GameData.Gem} {Slid(Play.Find<PanelContinue>())} " +
            $"{kept.transform.position.y},{pickup.transform.position.y} {Text(Hud, "scoreTextE")} {Level.gameOver || Player.uiOn}");
        Assert.All(low, t => Assert.False(t.activeSelf));
        Assert.Empty(All<Tile>().Where(t => t.transform.position.y > 8f).Select(At));
        Turn();
        // After the next turn no two tiles share a position.
        Assert.Empty(All<Tile>().GroupBy(At).Where(g => g.Count() > 1).Select(g => g.Key));
    }

    [Fact]
    public void KillsScoreMoreWithinATurnAndStarsFollowTheLevelMaxScore()
    {
        StartGame(1, () => { GameData.CurrentLevelID = 1; GameData.Boom = 2; });
        int max = F<int>(Level, "maxScore");
        // Expected values are the score with group separators, the stars as min(3, score / max),
        // and the bar as min(1, score / (3 * max)).
        string Expected(int score) => $"{score:n0} {Math.Min(3, score / max)} {Math.Min(1f, (float)score / (3 * max)):0.000}";
        string Score() => $"{Text(Hud, "scoreText")} {StarsOn(Hud)} {Math.Min(1f, F<Image>(Hud, "scoreBarImage").fillAmount):0.000}";
        ClearField();
        // The HP 999 tile at y 7 caps a column of HP 1 tiles at y 0 to 6, so one volley kills them
        // in order. The k-th kill in a turn scores 10*k, giving running totals of 10, 30, 60 and
        // so on up to 280.
        Lay("square", 4, 7, 999);
        for (int y = 0; y < 7; y++) Lay("square", 4, y);
        var seen = new List<string>();
        Shoot();
        Until(() =>
        {
            // Records each distinct score display once it is non-zero.
            if (Text(Hud, "scoreText") != "0" && Score() != seen.LastOrDefault()) seen.Add(Score());
            return Volley;
        });
        Assert.Equal(new[] { 10, 30, 60, 100, 150, 210, 280 }.Select(Expected), seen);
        Until(() => !Volley);
        Run("wait 0.3");

        for (int x = 0; x < 9; x++) Lay("square", x, 1);
        for (int x = 0; x < 5; x++) Lay("square", x, 0);
        // The first Boom clears the five tiles on row 0 in a new turn: 10+20+30+40+50 = 150, for a
        // total of 430. The second clears the nine on row 1, and the kill count carries on from 6
        // to 14: 10*(6+…+14) = 900, for a total of 1330.
        Run("wait 0.02", "click UIGamePlay.ButtonBoom");
        Assert.Equal(Expected(430), Score());
        Run("click UIGamePlay.ButtonBoom");
        Assert.Equal(Expected(1330), Score());
    }

    [Fact]
    public void WinningTheLastLevelKeepsBetterStarsAndGoesNoFurther()
    {
        int last = GameData.LEVEL_COUNT - 1;
        StartGame(1, () =>
        {
            // Starts on the last level with enough Booms to clear it and 3 stars already saved.
            GameData.CurrentLevelID = GameData.CurrentLevelUnlockID = last;
            GameData.Boom = 40;
            SaveStars(last, 3);
        });
        BoomEachTurnTillOver();
        Assert.True(F<int>(Level, "score") < 3 * F<int>(Level, "maxScore"), "this win earns under 3 stars");
        // A win below 3 stars keeps the saved 3, adds nothing to the total and leaves the unlocked
        // level at the last one. Next then replays that level, shown as "STAGE - 50".
        Assert.Equal($"3 3 {last}",
            $"{GameData.GameScore.levelScores[last].StarCount} {GameData.Star} {GameData.CurrentLevelUnlockID}");
        Run("click PanelWin.ButtonNext", "wait 0.1");
        Assert.Equal("STAGE - 50", Text(Hud, "levelText"));
    }
}
