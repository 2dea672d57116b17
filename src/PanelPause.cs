/*
 * Pause popup with resume, restart, home and a sound toggle. The sound state lives in
 * GameData.Sound and is applied by switching audio mixer snapshots, with the button sprite kept in
 * step. Start applies the stored state so the mixer matches it when the scene opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class PanelPause : Popup
{
    [SerializeField] private Image buttonSoundImage;
    [SerializeField] private Sprite buttonSoundONSprite;
    [SerializeField] private Sprite buttonSoundOFFSprite;
    [SerializeField] private AudioMixerSnapshot soundOn;
    [SerializeField] private AudioMixerSnapshot soundOff;

    protected override void Start()
    {
        base.Start();
        if (GameData.Sound)
        {
            // A transition time of 0 switches the snapshot at once, with no fade.
            soundOn.TransitionTo(0);
            buttonSoundImage.sprite = buttonSoundONSprite;
        }
        else
        {
            soundOff.TransitionTo(0);
            buttonSoundImage.sprite = buttonSoundOFFSprite;
        }
    }
    public void ButtonResume()
    {
        // Puts time back to normal speed before the click sound and the slide-out.
        Time.timeScale = 1;
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        Hide();
    }

    public void ButtonRestart()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        SceneManager.LoadScene("Game");
    }

    public void ButtonHome()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        SceneManager.LoadScene("Menu");
    }

    public void ButtonSound()
    {
        if (GameData.Sound)
        {
            GameData.Sound = false;
            soundOff.TransitionTo(0);
            
            buttonSoundImage.sprite = buttonSoundOFFSprite;
        }
        else
        {
            GameData.Sound = true;
            soundOn.TransitionTo(0);
            // The click plays only when turning sound on, after the on snapshot is active; turning
            // sound off plays no click.
            FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
            buttonSoundImage.sprite = buttonSoundONSprite;
        }
    }

}
