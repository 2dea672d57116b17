/*
 * Drives one tile of the level-select grid. Setup takes a LevelScore, writes its one-based number
 * into two text fields, picks the lock or unlock overlay, and lights zero to three stars.
 * PanelSelectLevel creates each tile and calls Setup, and Setup calls back into that panel to
 * highlight the tile matching GameData.CurrentLevelUnlockID. Clicking stores the tile's level in
 * GameData and loads the Game scene in mode 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    [SerializeField] private GameObject star1ON;
    [SerializeField] private GameObject star1OFF;
    [SerializeField] private GameObject star2ON;
    [SerializeField] private GameObject star2OFF;
    [SerializeField] private GameObject star3ON;
    [SerializeField] private GameObject star3OFF;

    [SerializeField] private GameObject Lock;
    [SerializeField] private GameObject UnLock;

    [SerializeField] private Text levelText1;
    [SerializeField] private Text levelText2;

    /// <summary>
    /// Stored by Setup so OnClick knows which level to start, so Setup must run before any click.
    /// </summary>
    private LevelScore levelScore;

    public void Setup(LevelScore levelScore)
    {
        this.levelScore = levelScore;

        levelText1.text = (levelScore.LevelID + 1).ToString();
        levelText2.text = (levelScore.LevelID + 1).ToString();

        // A tile is locked only when it has no stars, is not level ID 0 and is not the currently
        // unlocked level. For example, ID 4 with 0 stars while the unlocked ID is 3 stays locked,
        // but ID 3 with 0 stars opens.
        if (levelScore.StarCount < 1 && levelScore.LevelID > 0 && levelScore.LevelID != GameData.CurrentLevelUnlockID)
        {
            Lock.SetActive(true);
            UnLock.SetActive(false); 
        }
        else
        {
            if (levelScore.LevelID == GameData.CurrentLevelUnlockID)
            {
                // Looks up the PanelSelectLevel in the scene during setup to play the highlight on
                // this tile, so that panel must exist when Setup runs.
                FindObjectOfType<PanelSelectLevel>().PlayCurrentLevelEffect(this.GetComponent<RectTransform>());
                Lock.SetActive(false);
                UnLock.SetActive(true);
            }
            else
            {
                Lock.SetActive(false);
                UnLock.SetActive(true);
            }

        }

        ActiveStar(levelScore.StarCount);

    }

    public void OnClick()
    {
        FindObjectOfType<UIMenu>().PlayButtonClickSound();
        GameData.CurrentLevelID = levelScore.LevelID;
        // Mode 1 is the value that CallbackGameover and PanelLose treat as level play, while mode
        // 2 is the endless mode.
        GameData.GAME_MODE = 1;
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Shows num of three stars by toggling ON/OFF pairs. Values below 1 show none and values of 3
    /// or more show all three, so out-of-range counts are clamped.
    /// </summary>
    void ActiveStar(int num)
    {
        if(num < 1)
        {
            star1ON.gameObject.SetActive(false);
            star2ON.gameObject.SetActive(false);
            star3ON.gameObject.SetActive(false);

            star1OFF.gameObject.SetActive(true);
            star2OFF.gameObject.SetActive(true);
            star3OFF.gameObject.SetActive(true);

            return;
        }
        if(num >= 3)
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
        if(num == 1)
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
