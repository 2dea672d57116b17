/*
 * Drives the in-game HUD. On start it shows either the star bar or the high-score widgets, chosen
 * by GameData.GAME_MODE, then fills in the level label and item counts and slides the bottom bar
 * in. Game logic sends score updates through SetScore and hands win or loss to GameWin and
 * GameOver, which pass them to panels found in the scene. Item buttons spend the shared
 * GameData.Boom and GameData.X3 counters. When a counter is empty they slide the shop in and set
 * the static Player.uiOn flag, which ButtonPause, ButtonBoom, ButtonX3 and ButtonSkipTurn check
 * before doing anything.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIGamePlay : MonoBehaviour
{
    [SerializeField] private Image scoreBarImage;
    [SerializeField] private Image star1ON;
    [SerializeField] private Image star1OFF;
    [SerializeField] private Image star2ON;
    [SerializeField] private Image star2OFF;
    [SerializeField] private Image star3ON;
    [SerializeField] private Image star3OFF;
    [SerializeField] private Text scoreText;
    [SerializeField] private Text scoreTextE;
    [SerializeField] private Text levelText;
    [SerializeField] private Text boomCountText;
    [SerializeField] private Text x3CountText;
    [SerializeField] private Text HStext;
    [SerializeField] private RectTransform BotBar;
    [SerializeField] private RectTransform SkipTurn;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip buttonClick;
    [SerializeField] private PanelShop panelShop;
    [SerializeField] private GameObject starArea;
    [SerializeField] private GameObject HS;

    private void Start()
    {
        // Mode 1 uses stars and a stage number, and mode 2 uses a high score and "Endless". Any
        // other value leaves these objects as they are set in the scene.
        if (GameData.GAME_MODE == 1)
        {
            starArea.SetActive(true);
            HS.SetActive(false);
            scoreTextE.gameObject.SetActive(false);
            scoreText.gameObject.SetActive(true);
        }
        else if (GameData.GAME_MODE == 2)
        {
            starArea.SetActive(false);
            HS.SetActive(true);
            scoreTextE.gameObject.SetActive(true);
            scoreText.gameObject.SetActive(false);
        }
        SetLevelView();
        SetBoomCountText();
        SetX3CountText();
        BotBarOn();
    }

    public void SetLevelView()
    {
        if (GameData.GAME_MODE == 2)
        {
            levelText.text = "Endless";
        }
        else if (GameData.GAME_MODE == 1)
        {
            // CurrentLevelID counts from zero, so an ID of 0 is shown as "STAGE - 1".
            levelText.text = "STAGE - " + (GameData.CurrentLevelID + 1).ToString();
        }
    }

    /// <summary>
    /// The star argument is used only outside mode 2, and maxScore is used only to size the bar.
    /// </summary>
    public void SetScore(int score, int maxScore, int star)
    {
        // The "n0" format adds group separators and drops decimals, so 12345 shows as "12,345"
        // under an English culture.
        scoreText.text = string.Format("{0:n0}", score);
        if (GameData.GAME_MODE == 2)
        {
            // The endless high score is raised as soon as the live score passes it, so the HS
            // label follows the current run upward.
            if (score > GameData.HS_Endless)
            {
                GameData.HS_Endless = score;
            }
            HStext.text = string.Format("{0:n0}", GameData.HS_Endless);
            scoreTextE.text = string.Format("{0:n0}", score);
        }
        else
        {
            // The cast to float comes before the division, because integer division would give 0
            // until the bar is full. The bar fills at three times maxScore: with maxScore 1000, a
            // score of 1500 gives 1500 / 3000 = 0.5.
            scoreBarImage.fillAmount = (float)score / (maxScore * 3);

            ActiveStar(star);
        }
    }

    public void SetBoomCountText()
    {
        boomCountText.text = "x " + GameData.Boom.ToString();
    }

    public void SetX3CountText()
    {
        x3CountText.text = "x " + GameData.X3.ToString();
    }

    /// <summary>
    /// Each star has an ON image and an OFF image, and exactly one of each pair is left active.
    /// Counts below 1 show no stars and counts of 3 or more show all three, so out-of-range values
    /// never leave a pair half set.
    /// </summary>
    private void ActiveStar(int num)
    {
        if (num < 1)
        {
            star1ON.gameObject.SetActive(false);
            star2ON.gameObject.SetActive(false);
            star3ON.gameObject.SetActive(false);
            star1OFF.gameObject.SetActive(true);
            star2OFF.gameObject.SetActive(true);
            star3OFF.gameObject.SetActive(true);
        }
        else if (num >= 3)
        {
            star1ON.gameObject.SetActive(true);
            star2ON.gameObject.SetActive(true);
            star3ON.gameObject.SetActive(true);
            star1OFF.gameObject.SetActive(false);
            star2OFF.gameObject.SetActive(false);
            star3OFF.gameObject.SetActive(false);
        }
        else if (num == 2)
        {
            star1ON.gameObject.SetActive(true);
            star2ON.gameObject.SetActive(true);
            star3ON.gameObject.SetActive(false);
            star1OFF.gameObject.SetActive(false);
            star2OFF.gameObject.SetActive(false);
            star3OFF.gameObject.SetActive(true);
        }
        else if (num == 1)
        {
            star1ON.gameObject.SetActive(true);
            star2ON.gameObject.SetActive(false);
            star3ON.gameObject.SetActive(false);
            star1OFF.gameObject.SetActive(false);
            star2OFF.gameObject.SetActive(true);
            star3OFF.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Both bars tween over 0.1 s to an anchored y of -200. BotBarOn and SkipTurnOn bring each bar
    /// back to y 85 on its own.
    /// </summary>
    public void HideBotBar()
    {
        BotBar.DOAnchorPos(new Vector2(0f, -200f), 0.1f);
        SkipTurn.DOAnchorPos(new Vector2(0f, -200f), 0.1f);
    }

    public void BotBarOn()
    {
        BotBar.DOAnchorPos(new Vector2(0f, 85f), 0.1f);
    }

    public void SkipTurnOn()
    {
        SkipTurn.DOAnchorPos(new Vector2(0f, 85f), 0.1f);
    }

    /// <summary>
    /// FindObjectOfType searches the scene on every call and returns only active objects, so a
    /// PanelWin must be active in the scene.
    /// </summary>
    public void GameWin(int star, int score)
    {
        PanelWin panelWin = FindObjectOfType<PanelWin>();
        panelWin.SetScore(star, score);
        panelWin.Show();
    }

    /// <summary>
    /// A loss shows the continue panel. It also fills in the score on both the staged and the
    /// endless lose panels without showing them, so all three panels must be active in the scene.
    /// </summary>
    public void GameOver(int star, int score)
    {
        FindObjectOfType<PanelContinue>().Show();
        FindObjectOfType<PanelLose>().SetScore(star, score);
        FindObjectOfType<PanelLoseEndless>().SetScore(score);
    }

    public void PlayButtonClickSound()
    {
        audioSource.PlayOneShot(buttonClick);
    }

    /// <summary>
    /// On Android an interstitial ad plays first if one is available, and the pause happens in its
    /// callback. On other platforms, or when no ad is ready, the pause happens at once.
    /// </summary>
    public void ButtonPause()
    {
        if (Player.uiOn) return;
        PlayButtonClickSound();
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Advertisements.Instance.IsInterstitialAvailable())
            {
                Advertisements.Instance.ShowInterstitial(CallBackPause);
            }
            else
            {
                CallBackPause();
            }
        }
        else
        {
            CallBackPause();
        }
    }

    public void CallBackPause()
    {
        // A time scale of 0 freezes time-scaled updates. It is a global setting, and
        // UIMenu.OnEnable sets it back to 1.
        Time.timeScale = 0f;
        FindObjectOfType<PanelPause>().Show();
    }

    public void ButtonBoom()
    {
        if (Player.uiOn) return;
        // The item is used first, then the counter is lowered and the label is refreshed.
        if (GameData.Boom > 0)
        {
            FindObjectOfType<LevelController>().ItemBoomUse();
            GameData.Boom--;
            SetBoomCountText();
        }
        else
        {
            // With no items left, the shop slides to the anchored origin and its gem tab is
            // selected. uiOn is set before the tween, so input is blocked during the 0.2 s slide.
            Player.uiOn = true;
            panelShop.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.2f).OnComplete(() =>
            {
                Player.uiOn = true;
            });
            panelShop.GemTabON();
        }
    }

    public void ButtonX3()
    {
        // The button is also ignored while an X3 effect is already running, so a second charge
        // cannot be spent on top of it.
        if (Player.uiOn || Player.x3On) return;
        if (GameData.X3 > 0)
        {
            FindObjectOfType<Player>().ItemX3Use();
            GameData.X3--;
            SetX3CountText();
        }
        else
        {
            Player.uiOn = true;
            panelShop.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.2f).OnComplete(() =>
            {
                Player.uiOn = true;
            });
            panelShop.GemTabON();
        }
    }

    public void ButtonSkipTurn()
    {
        if (Player.uiOn) return;
        // If no Player exists, one is taken from the "player" pool, placed at the launch point and
        // given to the BotWall with firstBallHit set. This gives the skipped shots a player to be
        // handed to.
        Player player = FindObjectOfType<Player>();
        if (player == null)
        {
            BotWall.firstBallHit = true;
            BotWall botWall = FindObjectOfType<BotWall>();
            botWall.player = MyPools.GetObject("player");
            botWall.player.transform.position = new Vector3(LevelController.LAUNCH_X, LevelController.LAUNCH_Y, 0f);
            player = botWall.player.GetComponent<Player>();
        }
        // Every active Shot is told to skip its turn, using that player.
        foreach (var shot in FindObjectsOfType<Shot>())
        {
            if (shot.gameObject.activeSelf)
                shot.SkipTurn(player);
        }
    }

    public void ButtonShop()
    {
        // The shop opens only when no Player is shooting and no Shot is found; otherwise the call
        // returns without any effect. Unlike the other buttons, this one does not check uiOn or
        // play the click sound.
        foreach (var player in FindObjectsOfType<Player>())
        {
            if (player.isShooting) return;
        }
        if (FindObjectOfType<Shot>() != null) return;
        else
        {
            Player.uiOn = true;
            panelShop.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.2f).OnComplete(() =>
            {
                Player.uiOn = true;
            });
            panelShop.GemTabON();
        }
    }
}
