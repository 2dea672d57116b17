/*
 * Keeps one persistent instance that holds ball and tile sprite data and runs a gift countdown.
 * Update takes one off CurrentTimeOfGift per elapsed second until it reaches zero, and in the Menu
 * scene passes the value to the scene's Gift. ResetTime restarts the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Data : MonoBehaviour
{
    public static Data data;
    [HideInInspector]
    public float currentTimeOut;

    private Gift gift;
    public List<BallData> playerShotsData;

    public List<Sprite> square_tile_sprites;
    public List<Sprite> triangle_tile_sprites;
    public int Sprite1ByHP;
    public int Sprite2ByHP;
    public int Sprite3ByHP;
    public int Sprite4ByHP;
    public int Sprite5ByHP;

    public int timeToGetGift = 5;

    private void Awake()
    {
        // The first instance becomes the static data reference; later copies destroy themselves.
        if (data == null)
        {
            data = this;
        }
        else if (data != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = 60;
    }

    public int CurrentTimeOfGift { get; set; }
    void Start()
    {
        // The countdown starts at timeToGetGift, five seconds by default.
        CurrentTimeOfGift = timeToGetGift;
        currentTimeOut = 0;
    }

    void Update()
    {
        // At zero the countdown stops until ResetTime is called.
        if (CurrentTimeOfGift <= 0)
            return;
        currentTimeOut += Time.deltaTime;
        if (currentTimeOut >= 1f)
        {
            // Resetting to zero drops any overshoot, so a frame reaching 1.016 s counts one tick
            // and the 0.016 s is lost.
            currentTimeOut = 0f;
            CurrentTimeOfGift--;

            if (SceneManager.GetActiveScene().name == "Menu")
            {
                // Unity's null check also catches a destroyed Gift, so it is found again.
                if (gift == null)
                {
                    gift = FindObjectOfType<Gift>();
                }
                gift.SetTime(CurrentTimeOfGift);
            }
        }

    }

    public void ResetTime()
    {
        CurrentTimeOfGift = timeToGetGift;
    }

    public Sprite GetSquareSpriteByHP(int currentHP)
    {
        // HP of 5 or less always gives the first sprite. Higher HP picks from the whole list,
        // index 0 included.
        if (currentHP <= 5)
        {
            return square_tile_sprites[0];
        }

        return square_tile_sprites[Random.Range(0, square_tile_sprites.Count)];
    }

    public Sprite GetTriangleSpriteByHP(int currentHP)
    {

        if (currentHP <= 5)
        {
            return triangle_tile_sprites[0];
        }

        return triangle_tile_sprites[Random.Range(0, triangle_tile_sprites.Count)];
    }

    public Sprite GetShotSprite(int id)
    {
        // The id is used directly as a list index, so ids must match list positions.
        return playerShotsData[id].sprite;
    }

    public BallData GetCurrentBallData()
    {
        return playerShotsData[GameData.CurrentBallID];
    }
}
