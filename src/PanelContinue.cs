/*
 * Offers a paid continue after a loss. If GameData.Gem covers GemToPlayOn, the gems are spent, the
 * popup hides and LevelController respawns the player; otherwise the shop slides in on its gem
 * tab. Closing leads to the lose screen for the current game mode, on Android after an
 * interstitial ad when one is available.
 */
using DG.Tweening;
using UnityEngine;

public class PanelContinue : Popup
{
    [SerializeField] private int GemToPlayOn;
    [SerializeField] private PanelShop panelShop;

    public void ButtonPlayOn()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        // An exact balance is enough: with 5 gems and a price of 5, the player continues and the
        // balance drops to 0.
        if (GemToPlayOn <= GameData.Gem)
        {
            GameData.Gem -= GemToPlayOn;
            Hide();
            levelController.PlayerReSpawn();
        }
        else
        {
            Player.uiOn = true;
            panelShop.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f).OnComplete(() =>
            {
                Player.uiOn = true;
            });
            panelShop.GemTabON();
        }
    }
    public void ButtonClose()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        Hide();
        if(Application.platform == RuntimePlatform.Android)
        {
            if(Advertisements.Instance.IsInterstitialAvailable())
            {
                Advertisements.Instance.ShowInterstitial(CallbackGameover);
            }
            else
            {
                CallbackGameover();
            }
        }
        else
        {
            CallbackGameover();
        }
    }

    /// <summary>
    /// Runs both directly and as the ad's completion callback. Modes other than 1 and 2 show
    /// nothing.
    /// </summary>
    public void CallbackGameover()
    {
        if (GameData.GAME_MODE == 1)
            FindObjectOfType<PanelLose>().Show();
        else if (GameData.GAME_MODE == 2)
            FindObjectOfType<PanelLoseEndless>().Show();
    }
}
