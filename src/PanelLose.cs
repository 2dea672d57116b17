/*
 * Shows the lose screen for a level. SetScore must run before Show, because Show reads the star
 * count that SetScore stores. Show plays a sound and slides in through Popup. In mode 1 with at
 * least one star, it also starts a coroutine that plays a pooled StarEffect over each earned star
 * and then lights it. Restart reloads Game and close loads Menu, each after the gameplay click
 * sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelLose : Popup
{
    [SerializeField] private Text levelText;
    [SerializeField] private Text scoreText;
    [SerializeField] private Image star1ON;
    [SerializeField] private Image star1OFF;
    [SerializeField] private Image star2ON;
    [SerializeField] private Image star2OFF;
    [SerializeField] private Image star3ON;
    [SerializeField] private Image star3OFF;
    [SerializeField] private StarEffect starEffect;
    [SerializeField] private GameObject starArea;

    /// <summary>
    /// Set by SetScore and read by Show and the coroutine as the number of stars to animate.
    /// </summary>
    private int currentStar;
    [SerializeField] private AudioSource audioSource;


    protected override void Start()
    {
        base.Start();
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

    public void SetScore(int star, int score)
    {
        // The n0 format adds group separators and drops decimals, so 12345 shows as 12,345 in an
        // English culture.
        scoreText.text = string.Format("{0:n0}", score);
        // Level IDs are zero-based, so ID 0 shows as STAGE 1.
        levelText.text = "STAGE " + (GameData.CurrentLevelID + 1);
        currentStar = star;
    }

    public override void Show()
    {
        audioSource.Play();
        base.Show();
        // Mode 2 runs animate no stars even when a count was stored.
        if(currentStar > 0 && GameData.GAME_MODE == 1)
            StartCoroutine(StarEffect());
    }

    IEnumerator StarEffect()
    {
        // Waits on scaled time, so with Time.timeScale at 0 the stars do not appear until time
        // resumes.
        yield return new WaitForSeconds(0.5f);
        // Each star gets its effect first and lights 0.3 s later. With currentStar 2, the stars
        // light about 0.8 s and 1.1 s after Show. Passes beyond 3 leave pos at zero.
        for(int i = 1; i <= currentStar; i++)
        {
            GameObject effect = MyPools.GetObject(starEffect.poolTag);
            Vector3 pos = Vector3.zero;
            if(i == 1)
            {
                pos = star1ON.transform.position;
            }
            else if(i == 2)
            {
                pos = star2ON.transform.position;
            }
            else if(i == 3)
            {
                pos = star3ON.transform.position;
            }

            effect.GetComponent<StarEffect>().Play(pos);
            yield return new WaitForSeconds(0.3f);
            ActiveStar(i);
        }
    }

    /// <summary>
    /// Uses the same clamped ON/OFF toggling as Level: below 1 shows none, and 3 or more shows all.
    /// </summary>
    void ActiveStar(int num)
    {
        if (num < 1)
        {
            star1ON.gameObject.SetActive(false);
            star2ON.gameObject.SetActive(false);
            star3ON.gameObject.SetActive(false);

            star1OFF.gameObject.SetActive(true);
            star2OFF.gameObject.SetActive(true);
            star3OFF.gameObject.SetActive(true);

            return;
        }
        if (num >= 3)
        {
            star1ON.gameObject.SetActive(true);
            star2ON.gameObject.SetActive(true);
            star3ON.gameObject.SetActive(true);

            star1OFF.gameObject.SetActive(false);
            star2OFF.gameObject.SetActive(false);
            star3OFF.gameObject.SetActive(false);
            return;
        }
        if (num == 2)
        {
            star1ON.gameObject.SetActive(true);
            star2ON.gameObject.SetActive(true);
            star3ON.gameObject.SetActive(false);

            star1OFF.gameObject.SetActive(false);
            star2OFF.gameObject.SetActive(false);
            star3OFF.gameObject.SetActive(true);
            return;
        }
        if (num == 1)
        {
            star1ON.gameObject.SetActive(true);
            star2ON.gameObject.SetActive(false);
            star3ON.gameObject.SetActive(false);

            star1OFF.gameObject.SetActive(false);
            star2OFF.gameObject.SetActive(true);
            star3OFF.gameObject.SetActive(true);
            return;
        }
    }
}
