/*
 * Builds the level-select list at Start: one Level tile per entry in
 * GameData.GameScore.levelScores, each set up and parented to the scroll content. It then sizes
 * the content and scrolls it toward GameData.CurrentLevelID. Tiles call PlayCurrentLevelEffect
 * from their own Setup to highlight the unlocked level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelSelectLevel : MonoBehaviour
{
    [SerializeField] private GameObject level;
    [SerializeField] private RectTransform levelContentArea;
    [SerializeField] private CurrentLevelEffect currentLevelEffect;

    private void Start()
    {
        SetupLevel();
    }

    void SetupLevel()
    {
        GameScore gameScore = GameData.GameScore;
        foreach(LevelScore levelScore in gameScore.levelScores)
        {
            GameObject levelTile = Instantiate(level);
            levelTile.GetComponent<Level>().Setup(levelScore);
            RectTransform levelRectTransform = levelTile.GetComponent<RectTransform>();
            levelRectTransform.SetParent(levelContentArea);
            // Z is zeroed so each tile sits flat in the canvas after reparenting.
            levelRectTransform.localPosition = new Vector3(levelRectTransform.position.x, levelRectTransform.position.y, 0);
            levelRectTransform.localScale = Vector3.one;
        }
        float sizeLevel = level.GetComponent<RectTransform>().sizeDelta.y + 10f;
        // Counts 0.2 of a row per level, which is one row per five tiles. For example, 20 levels
        // with a tile height of 150 give 4 rows of 160, for a content height of 640 + 300 = 940.
        float levelAmount = gameScore.levelScores.Count * 0.2f;

        levelContentArea.sizeDelta = new Vector2(levelContentArea.sizeDelta.x, (levelAmount * sizeLevel) + 300f);
        float currentLevelID = GameData.CurrentLevelID;

        // Scroll offset drops by one row for every 5 levels; currentLevelID is a float, so 7 / 5
        // gives 1.4 rows and not 1.
        levelContentArea.anchoredPosition3D = new Vector3(levelContentArea.anchoredPosition3D.x, levelContentArea.sizeDelta.y - (currentLevelID / 5) * sizeLevel, levelContentArea.anchoredPosition3D.z);
    }

    public void PlayCurrentLevelEffect(RectTransform rectTransform)
    {
        currentLevelEffect.Play(rectTransform);
    }
}
