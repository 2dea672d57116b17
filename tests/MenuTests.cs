/*
 * Drives the Menu scene through the same command runner. It checks that saved GameData values show
 * on load, that buttons switch screens, sound and shop tabs, and that purchases and ball skins
 * change gems, items and the selected ball. Play.Start's optional callback seeds saved values;
 * Play.Named finds objects by name and Play.Field reads private fields. Store payments succeed
 * only when Billing.Store.pays is set. The gift countdown lives in Data.data.CurrentTimeOfGift,
 * which keeps its value across scene changes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    private static string Label(string name) => Play.Named(name).GetComponent<Text>().text;
    private static GameObject Obj(object script, string field) => Play.Field<GameObject>(script, field);

    [Fact]
    public void MenuOpensWithSavedValues()
    {
        // Saved gems, stars and sound-off must show in the labels, the icon and the mixer
        // snapshot, with the start screen visible.
        Play.Start("Menu", () => { GameData.Gem = 120; GameData.Star = 7; GameData.Sound = false; });
        UIMenu menu = Play.Find<UIMenu>();
        Assert.Equal("120", Label("GemCount"));
        Assert.Equal("7", Label("StarCount"));
        Assert.Equal("soundOff", Play.Named("ButtonSound").GetComponent<Image>().sprite.name);
        Assert.Equal("SoundOff", AudioMixerSnapshot.current.name);
        Assert.True(Obj(menu, "startSceen").activeSelf);
    }

    [Fact]
    public void PlayFadesStartScreenOutAndBackBringsItBack()
    {
        Play.Start();
        UIMenu menu = Play.Find<UIMenu>();
        GameObject screen = Obj(menu, "startSceen");
        // Play hides the start screen after a short fade and clears START_SCREEN_ON. Back restores
        // both at once, with the background and play button fully opaque and ButtonBot
        // transparent.
        Play.Run("click UIMenu.ButtonPlay");
        Play.Run("wait 0.3");
        Assert.False(screen.activeSelf);
        Assert.False(GameData.START_SCREEN_ON);
        Play.Run("click UIMenu.ButtonBack");
        Assert.True(screen.activeSelf);
        Assert.True(GameData.START_SCREEN_ON);
        Assert.Equal(1f, Play.Named("Background").GetComponent<Image>().color.a);
        Assert.Equal(1f, Play.Named("ButtonPlay").GetComponent<Image>().color.a);
        Assert.Equal(0f, Play.Named("ButtonBot").GetComponent<Image>().color.a);
        Assert.Equal("click,click", Play.Clips(Play.Field<AudioSource>(menu, "audioSource")));
    }

    [Fact]
    public void SoundTogglesSavedSnapshotAndIcon()
    {
        Play.Start();
        UIMenu menu = Play.Find<UIMenu>();
        Image icon = Play.Named("ButtonSound").GetComponent<Image>();
        AudioSource source = Play.Field<AudioSource>(menu, "audioSource");
        Assert.Equal("SoundOn", AudioMixerSnapshot.current.name);
        // Turning sound off plays no click. Turning it back on plays one.
        Play.Run("click UIMenu.ButtonSound");
        Assert.False(GameData.Sound);
        Assert.Equal("SoundOff", AudioMixerSnapshot.current.name);
        Assert.Equal("soundOff", icon.sprite.name);
        Assert.Equal("", Play.Clips(source));
        Play.Run("click UIMenu.ButtonSound");
        Assert.True(GameData.Sound);
        Assert.Equal("SoundOn", AudioMixerSnapshot.current.name);
        Assert.Equal("soundOn", icon.sprite.name);
        Assert.Equal("click", Play.Clips(source));
    }

    [Fact]
    public void RateAndMoreOpenTheStorePage()
    {
        Play.Start();
        // Captures console output so the printed store lines can be compared. The finally block
        // restores the console even if a click throws.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Play.Run("click UIMenu.ButtonRate");
            Play.Run("click UIMenu.ButtonMore");
        }
        finally
        {
            Console.SetOut(console);
        }
        string url = "open url: https://play.google.com/store/apps/details?id=" + Application.identifier;
        // Both buttons print the same store line built from Application.identifier. Removing "\r"
        // makes the check independent of line endings.
        Assert.Equal(url + "\n" + url + "\n", output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void GiftCountsDownThenGivesGemsAndResets()
    {
        Play.Start();
        // The gift timer starts at "0 : 30" and counts down.
        Assert.Equal("0 : 30", Label("GiftTime"));
        Play.Run("wait 10");
        Assert.StartsWith("0 : 2", Label("GiftTime"));
        // A click before the countdown ends gives nothing.
        Play.Run("click Gift.OnClick");
        Assert.Equal(0, GameData.Gem);
        Play.Run("wait 25");
        Assert.True(Play.Named("GiftGems").activeSelf);
        Assert.Equal("x 50", Label("GiftGemCount"));
        // Once the gift is ready it pays 50 gems, updates the gem label and resets the timer to
        // 30. An immediate second click pays nothing.
        Play.Run("click Gift.OnClick");
        Assert.Equal(50, GameData.Gem);
        Assert.Equal("50", Label("GemCount"));
        Assert.Equal("0 : 30", Label("GiftTime"));
        Assert.Equal(30, Data.data.CurrentTimeOfGift);
        Play.Run("click Gift.OnClick");
        Assert.Equal(50, GameData.Gem);

        Play.Run("click UIMenu.ButtonClassic");
        // A countdown near zero left while in the Game scene still finishes after returning to the
        // menu, and the gift shows as ready.
        Data.data.CurrentTimeOfGift = 1;
        Play.Run("click UIGamePlay.ButtonPause");
        Play.Run("click PanelPause.ButtonHome");
        Play.Run("wait 1.1");
        Assert.True(Play.Named("GiftGems").activeSelf);
    }

    [Fact]
    public void LevelSelectShowsLocksStarsAndCurrentLevelAndStartsALevel()
    {
        // Saves 3 stars for level 0, 1 star for level 1 and unlocks up to index 2.
        Play.Start("Menu", () =>
        {
            GameScore score = GameData.GameScore;
            score.levelScores[0].StarCount = 3;
            score.levelScores[1].StarCount = 1;
            GameData.GameScore = score;
            GameData.CurrentLevelUnlockID = 2;
        });
        Level[] levels = UnityEngine.Object.FindObjectsOfType<Level>();
        Assert.Equal(50, levels.Length);
        // Level labels are one-based, so index 2 shows "3".
        Assert.Equal("3", Play.Field<Text>(levels[2], "levelText1").text);
        Assert.True(Obj(levels[0], "star3ON").activeSelf);
        Assert.True(Obj(levels[1], "star1ON").activeSelf);
        Assert.False(Obj(levels[1], "star2ON").activeSelf);
        Assert.True(Obj(levels[1], "star2OFF").activeSelf);
        // Levels up to the unlock index are open, so only index 3 of the first four is locked, and
        // the last level is locked too.
        for (int i = 0; i < 4; i++) Assert.Equal(i == 3, Obj(levels[i], "Lock").activeSelf);
        Assert.True(Obj(levels[49], "Lock").activeSelf);
        CurrentLevelEffect mark = Play.Find<CurrentLevelEffect>();
        // The current-level marker is parented to the unlocked level at index 2.
        Assert.Same(levels[2].transform, mark.transform.parent);
        Assert.True(mark.gameObject.activeInHierarchy);

        // Clicking a level starts it in mode 1, and index 2 shows "STAGE - 3".
        Play.Run("click Level#2.OnClick");
        Play.Run("wait 0.1");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameData.CurrentLevelID);
        Assert.Equal(1, GameData.GAME_MODE);
        Assert.Equal("STAGE - 3", Play.Field<Text>(Play.Find<UIGamePlay>(), "levelText").text);
    }

    [Fact]
    public void ClassicStartsEndlessGame()
    {
        Play.Start();
        // Classic starts mode 2, shown as "Endless".
        Play.Run("click UIMenu.ButtonClassic");
        Play.Run("wait 0.1");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameData.GAME_MODE);
        Assert.Equal("Endless", Play.Field<Text>(Play.Find<UIGamePlay>(), "levelText").text);
    }

    [Fact]
    public void ShopTabsSwitchAndClose()
    {
        Play.Start();
        // The shop opens on the gem tab. The ball button switches tabs and tab sprites, and the
        // ball tab lists four slots.
        Play.Run("click UIMenu.ButtonShop");
        PanelShop shop = Play.Find<PanelShop>();
        Assert.True(Obj(shop, "GemTab").activeSelf);
        Assert.False(Obj(shop, "BallTab").activeSelf);
        Assert.Equal("tabOn", Play.Named("ButtonGemTab").GetComponent<Image>().sprite.name);
        Play.Run("click UIMenu.ButtonBall");
        Assert.True(Obj(shop, "BallTab").activeSelf);
        Assert.False(Obj(shop, "GemTab").activeSelf);
        Assert.Equal("tabOn", Play.Named("ButtonBallTab").GetComponent<Image>().sprite.name);
        Assert.Equal("tabOff", Play.Named("ButtonGemTab").GetComponent<Image>().sprite.name);
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<BallSlot>().Length);
        Play.Run("click UIMenu.ButtonGem");
        Assert.True(Obj(shop, "GemTab").activeSelf);
        Play.Run("click PanelShop.ButtonClose");
        Assert.False(shop.gameObject.activeSelf);
    }

    [Fact]
    public void GemPackGivesGemsOnlyWhenPaid()
    {
        Play.Start();
        Text gems = Play.Field<Text>(Play.Find<UIMenu>(), "gemCountText");
        Play.Run("click UIMenu.ButtonShop");
        // Without a payment the gem pack adds nothing. Once Billing.Store.pays is set, the pack
        // adds 300 gems and the label follows.
        Play.Run("click GemPack.Buy");
        Assert.Equal(0, GameData.Gem);
        Assert.Equal("0", gems.text);
        Billing.Store.pays = true;
        Play.Run("click GemPack.Buy");
        Assert.Equal(300, GameData.Gem);
        Assert.Equal("300", gems.text);
    }

    [Fact]
    public void ItemPackTradesGemsForItemsWhenEnough()
    {
        Play.Start("Menu", () => GameData.Gem = 150);
        Play.Run("click UIMenu.ButtonShop");
        // With 150 gems a pack costs 100 and raises Boom and X3 to 3. A second try with 50 gems
        // changes nothing.
        Play.Run("click ItemPack.Buy");
        Assert.Equal((50, 3, 3), (GameData.Gem, GameData.Boom, GameData.X3));
        Assert.Equal("50", Play.Field<Text>(Play.Find<UIMenu>(), "gemCountText").text);
        Play.Run("click ItemPack.Buy");
        Assert.Equal((50, 3, 3), (GameData.Gem, GameData.Boom, GameData.X3));
    }

    [Fact]
    public void BallSkinsBuyUseAndTooFewGemsOpenGemTab()
    {
        Play.Start("Menu", () => GameData.Gem = 150);
        Play.Run("click UIMenu.ButtonBall");
        Play.Run("wait 0.1");
        BallSlot[] slots = UnityEngine.Object.FindObjectsOfType<BallSlot>();
        string Select(int i) => Play.Field<Text>(slots[i], "selectText").text;
        Assert.Equal("USING", Select(0));
        Assert.Equal("100", Play.Field<Text>(slots[1], "ballCost").text);

        // The first click on an unowned slot buys it for 100 gems but keeps ball 0 selected. The
        // second click selects it and swaps the USING and USE labels.
        Play.Run("click BallSlot#1.OnClick");
        Assert.Equal(50, GameData.Gem);
        Assert.Equal("50", Play.Field<Text>(Play.Find<UIMenu>(), "gemCountText").text);
        Assert.True(GameData.Ball_Fref.ballOwns[1].isUnlock);
        Assert.Equal(0, GameData.CurrentBallID);
        Assert.Equal("USE", Select(1));

        Play.Run("click BallSlot#1.OnClick");
        Assert.Equal(1, GameData.CurrentBallID);
        Assert.Equal("USING", Select(1));
        Assert.Equal("USE", Select(0));

        // With too few gems nothing is bought, and the shop switches to the gem tab.
        Play.Run("click BallSlot#2.OnClick");
        Assert.Equal(50, GameData.Gem);
        Assert.False(GameData.Ball_Fref.ballOwns[2].isUnlock);
        PanelShop shop = Play.Find<PanelShop>();
        Assert.True(Obj(shop, "GemTab").activeSelf);
        Assert.False(Obj(shop, "BallTab").activeSelf);
    }
}
