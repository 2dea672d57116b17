/*
 * Shop panel with a gem tab and a ball tab, reachable through the static Ins set in Awake. Start
 * reads the ball list from Data.data.playerShotsData and ownership from GameData.Ball_Fref, then
 * builds one BallSlot per ball in the scroll content. CompletePurchaser adds bought gems and
 * refreshes the menu's gem view when a menu exists. Closing hides the panel outright in the Menu
 * scene, but in gameplay slides it left and clears Player.uiOn when the slide ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelShop : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened PanelShop; a second instance replaces the first.
    /// </summary>
    public static PanelShop Ins;
    [SerializeField] private GameObject GemTab;
    [SerializeField] private GameObject BallTab;
    [SerializeField] private GameObject ButtonGemTab;
    [SerializeField] private GameObject ButtonBallTab;

    [SerializeField] private Sprite sptButtonON;
    [SerializeField] private Sprite sptButtonOFF;

    [SerializeField] private GameObject ballSlot;
    [SerializeField] private RectTransform content1;

    private List<BallData> ballDatas;
    private List<BallOwn> ballOwns;

    private void Awake()
    {
        Ins = this;
    }

    public void CompletePurchaser(int count)
    {
        GameData.Gem += count;
        UIMenu menu = FindObjectOfType<UIMenu>();
        // No menu exists during gameplay; gems are still added there, but no view is refreshed.
        if(menu != null)
        {
            menu.SetGemView();
        }
    }
    private void Start()
    {
        ballDatas = Data.data.playerShotsData;
        ballOwns = GameData.Ball_Fref.ballOwns;
        SetupBallTab();

    }

    public void SetupBallTab()
    {
        // ballOwns is indexed with the same i as ballDatas, so it must have at least as many
        // entries, in the same order.
        for (int i = 0; i < ballDatas.Count; i++)
        {
            GameObject slot = Instantiate(ballSlot);
            slot.GetComponent<BallSlot>().Setup(ballOwns[i], ballDatas[i]);
            RectTransform slotRectTransform = slot.GetComponent<RectTransform>();
            slotRectTransform.SetParent(content1);
            slotRectTransform.localPosition = new Vector3(slotRectTransform.position.x, slotRectTransform.position.y, 0);
            slotRectTransform.localScale = Vector3.one;
        }
        // The height is one slot per ball plus 100; six slots of 120 give 820.
        content1.sizeDelta = new Vector2(content1.sizeDelta.x, ballSlot.GetComponent<RectTransform>().sizeDelta.y * ballDatas.Count + 100);
    }

    public void BallTabON()
    {
        ButtonBallTab.GetComponent<Image>().sprite = sptButtonON;
        ButtonGemTab.GetComponent<Image>().sprite = sptButtonOFF;
        BallTab.SetActive(true);
        GemTab.SetActive(false);
    }

    public void GemTabON()
    {
        ButtonBallTab.GetComponent<Image>().sprite = sptButtonOFF;
        ButtonGemTab.GetComponent<Image>().sprite = sptButtonON;
        BallTab.SetActive(false);
        GemTab.SetActive(true);
    }

    public void ButtonClose()
    {
        UIMenu menu = FindObjectOfType<UIMenu>();
        if(menu != null)
        {
            menu.PlayButtonClickSound();
        }
        else
        {
            // Without a UIMenu, the click sound comes from UIGamePlay instead.
            FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        }
        if(SceneManager.GetActiveScene().name == "Menu")
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Slides back to x -1000, the reverse of PanelContinue's slide to (0, 0) that opens
            // the shop in gameplay.
            GetComponent<RectTransform>().DOAnchorPos(new Vector3(-1000, 0), 0.2f).OnComplete(() =>
            {
                Player.uiOn = false;
            });
        }    
    }
}
