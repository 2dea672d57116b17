/*
 * Lose screen for endless play. SetScore writes the run's score, Show plays a sound, slides in and
 * displays GameData.HS_Endless, and the buttons reload Game or go to Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelLoseEndless : Popup
{
    [SerializeField] private Text scoreText;
    [SerializeField] private Text HStext;
    [SerializeField] private AudioSource audioSource;

    public override void Show()
    {
        audioSource.Play();
        base.Show();
        // Read on each Show, so the screen shows whatever high score is stored when the panel
        // appears.
        HStext.text = string.Format("{0:n0}", GameData.HS_Endless);
    }


    public void SetScore(int score)
    {
        scoreText.text = string.Format("{0:n0}", score);
    }

    public void ButtonRestart()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        SceneManager.LoadScene("Game");
    }

    public void ButtonClose()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        SceneManager.LoadScene("Menu");
    }
}
