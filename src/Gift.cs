/*
 * Timed free-gem gift button. SetTime shows either the ready state or a minutes : seconds
 * countdown. OnClick pays gemOfGift only once the countdown in Data.data has reached zero, then
 * shows the full wait again and resets the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gift : MonoBehaviour
{
    [SerializeField] private GameObject GiftOnEffect;
    [SerializeField] private GameObject GiftOffEffect;
    [SerializeField] private GameObject timeCountText;
    [SerializeField] private GameObject GemPanel;
    [SerializeField] private GameObject gemCountText;
    [SerializeField] private int gemOfGift;

    private void Start()
    {
        gemCountText.GetComponent<Text>().text = "x " + gemOfGift.ToString();
        SetTime(Data.data.CurrentTimeOfGift);
    }

    public void SetTime(int time)
    {
        // Zero or negative time means the gift is ready to collect.
        if (time <= 0)
        {
            GiftOnEffect.SetActive(true);
            GiftOffEffect.SetActive(false);

            GemPanel.SetActive(true);
            timeCountText.SetActive(false);
            gemCountText.SetActive(true);
            return;
        }

        GiftOnEffect.SetActive(false);
        GiftOffEffect.SetActive(true);

        GemPanel.SetActive(false);
        timeCountText.SetActive(true);
        // Seconds are not zero-padded: 125 shows as "2 : 5".
        timeCountText.GetComponent<Text>().text = (time / 60).ToString() + " : " + (time % 60).ToString();
    }

    public void OnClick()
    {
        FindObjectOfType<UIMenu>().PlayButtonClickSound();
        // Clicking during the countdown still plays the sound but gives nothing.
        if (Data.data.CurrentTimeOfGift > 0) return;
        GameData.Gem += gemOfGift;
        FindObjectOfType<UIMenu>().SetGemView();
        SetTime(Data.data.timeToGetGift);
        Data.data.ResetTime();
    }
}
