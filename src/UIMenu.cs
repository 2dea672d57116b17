/*
 * Runs the main menu. On enable it sets the time scale back to 1 and hides the banner ad. On start
 * it applies the saved sound setting through an audio mixer snapshot and shows the gem and star
 * totals from GameData. The start-screen overlay is shown or faded out by its buttons, and
 * GameData.START_SCREEN_ON records which state the next Start restores. Other buttons open the
 * shop on a tab, open a store page, toggle the sound, or load the Game scene in mode 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Audio;

public class UIMenu : MonoBehaviour
{
    [SerializeField] private GameObject startSceen;
    [SerializeField] private PanelShop panelShop;
    [SerializeField] private Text gemCountText;
    [SerializeField] private Text starCountText;
    [SerializeField] private Image buttonSoundImage;
    [SerializeField] private Sprite buttonSoundONSprite;
    [SerializeField] private Sprite buttonSoundOFFSprite;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip buttonClick;
    [SerializeField] private AudioMixerSnapshot soundOn;
    [SerializeField] private AudioMixerSnapshot soundOff;

    private void OnEnable()
    {
        // A time scale of 0 set by UIGamePlay.CallBackPause is global and would otherwise still
        // apply here.
        Time.timeScale = 1f;
        Advertisements.Instance.HideBanner();
    }

    private void Start()
    {
        if (GameData.Sound)
        {
            // A transition time of 0 switches the mixer state at once.
            soundOn.TransitionTo(0f);
            buttonSoundImage.sprite = buttonSoundONSprite;
        }
        else
        {
            soundOff.TransitionTo(0f);
            buttonSoundImage.sprite = buttonSoundOFFSprite;
        }
        SetGemView();
        SetStarView();
        if (GameData.START_SCREEN_ON)
        {
            startSceen.SetActive(true);
        }
    }

    public void SetGemView()
    {
        gemCountText.text = GameData.Gem.ToString();
    }

    public void SetStarView()
    {
        starCountText.text = GameData.Star.ToString();
    }

    public void PlayButtonClickSound()
    {
        audioSource.PlayOneShot(buttonClick);
    }

    public void ButtonBack()
    {
        PlayButtonClickSound();
        startSceen.SetActive(true);
        // By default GetComponentsInChildren includes the root's own Image and skips inactive
        // children. The zero-length fades make every image opaque except any named "ButtonBot",
        // which becomes transparent.
        Image[] starter = startSceen.GetComponentsInChildren<Image>();
        for (int i = 0; i < starter.Length; i++)
        {
            if (starter[i].gameObject.name == "ButtonBot")
            {
                starter[i].DOFade(0f, 0f);
            }
            else
            {
                starter[i].DOFade(1f, 0f);
            }
        }
        GameData.START_SCREEN_ON = true;
    }

    public void ButtonPlay()
    {
        PlayButtonClickSound();
        Image[] starter = startSceen.GetComponentsInChildren<Image>();
        for (int i = 0; i < starter.Length; i++)
        {
            // Only the last image's tween carries the callback that deactivates the start screen.
            // Every fade lasts 0.25 s, so they all end together. If no images are found, the
            // screen stays active.
            if (i == starter.Length-1)
            {
                starter[i].DOFade(0f, 0.25f).OnComplete(() => { startSceen.gameObject.SetActive(false); });
            }
            else
            {
                starter[i].DOFade(0f, 0.25f);
            }
        }
        GameData.START_SCREEN_ON = false;
    }

    public void ButtonRate()
    {
        PlayButtonClickSound();
        // Opens the store page for this app's own identifier, and ButtonMore opens the same page.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void ButtonSound()
    {
        // The click sound plays only when sound is being turned on, after the snapshot switches,
        // so it can be heard; turning sound off is silent.
        if (GameData.Sound)
        {
            GameData.Sound = false;
            soundOff.TransitionTo(0f);
            buttonSoundImage.sprite = buttonSoundOFFSprite;
        }
        else
        {
            GameData.Sound = true;
            soundOn.TransitionTo(0f);
            PlayButtonClickSound();
            buttonSoundImage.sprite = buttonSoundONSprite;
        }
    }

    public void ButtonMore()
    {
        PlayButtonClickSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void ButtonShop()
    {
        PlayButtonClickSound();
        // Here the shop is activated directly instead of sliding in as it does from the game HUD.
        // ButtonGem does exactly the same as this method.
        panelShop.gameObject.SetActive(true);
        panelShop.GemTabON();
    }

    public void ButtonBall()
    {
        PlayButtonClickSound();
        panelShop.gameObject.SetActive(true);
        panelShop.BallTabON();
    }

    public void ButtonClassic()
    {
        PlayButtonClickSound();
        // Mode 2 is the one UIGamePlay shows as "Endless", with a high score instead of stars.
        GameData.GAME_MODE = 2;
        SceneManager.LoadScene("Game");
    }

    public void ButtonGem()
    {
        PlayButtonClickSound();
        panelShop.gameObject.SetActive(true);
        panelShop.GemTabON();
    }
}
