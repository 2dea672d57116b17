/*
 * Win screen for a finished level. SetScore stores the star count and writes the score and stage
 * text, and Show must follow because it reads that count. Show plays a sound, slides in through
 * Popup and, for one or more stars, runs a coroutine that plays a pooled StarEffect on each earned
 * star before lighting it. Next advances to the following level and reloads Game; close returns to
 * Menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelWin : Popup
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

    /// <summary>
    /// Number of stars to animate. It is set only by SetScore.
    /// </summary>
    private int currentStar;
    [SerializeField] private AudioSource audioSource;
    public void ButtonNext()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        // Advances the level ID before reloading; the last level is played again.
        GameData.CurrentLevelID = Mathf.Min(GameData.CurrentLevelID + 1, GameData.LEVEL_COUNT - 1);
        // With LEVEL_COUNT 30, ID 28 becomes 29 and ID 29 stays 29 before the scene reloads.
        SceneManager.LoadScene("Game");
    }

    public void ButtonClose()
    {
        FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        SceneManager.LoadScene("Menu");
    }

    public void SetScore(int star, int score)
    {
        scoreText.text = string.Format("{0:n0}", score);
        // IDs are zero-based, so ID 0 reads STAGE 1.
        levelText.text = "STAGE " + (GameData.CurrentLevelID + 1);
        currentStar = star;

    }

    public override void Show()
    {
        audioSource.Play();
        base.Show();
        // Unlike PanelLose, stars animate in any game mode here.
        if(currentStar > 0)
            StartCoroutine(StarEffect());
    }

    IEnumerator StarEffect()
    {
        // The half-second delay uses scaled time, unlike the slide-in tween, which Popup runs with
        // SetUpdate(true).
        yield return new WaitForSeconds(0.5f);
        for(int i = 1; i <= currentStar; i++)
        {
            // Effects come from MyPools by the prefab's poolTag instead of being instantiated each
            // time.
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
            // Each star lights 0.3 s after its effect starts. With 3 stars, they light at about
            // 0.8, 1.1 and 1.4 s after Show.
            yield return new WaitForSeconds(0.3f);
            ActiveStar(i);
        }
    }

    /// <summary>
    /// Shows num of three stars: below 1 shows none, and 3 or more shows all.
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
