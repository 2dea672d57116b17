/*
 * Shop button that trades cost gems for a bundle of bomb and x3 items, then refreshes the gem and
 * item counters in whichever UI is present.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPack : MonoBehaviour
{
    public int itemBoomCount;
    public int itemX3Count;
    public int cost;
    [SerializeField] private Text itemBoomCountText;
    [SerializeField] private Text itemX3CountText;
    [SerializeField] private Text costCountText;

    private void Start()
    {
        itemBoomCountText.text = "x " + itemBoomCount.ToString();
        itemX3CountText.text = "x " + itemX3Count.ToString();
        costCountText.text = cost.ToString();
    }

    public void Buy()
    {
        UIMenu uiMenu = FindObjectOfType<UIMenu>();
        if (uiMenu != null) uiMenu.PlayButtonClickSound();
        else FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        // Equal gems are enough: cost 100 with 100 gems leaves 0. With too few gems nothing
        // changes and no message is shown.
        if (cost <= GameData.Gem)
        {
            GameData.Boom += itemBoomCount;
            GameData.X3 += itemX3Count;
            GameData.Gem -= cost;
            if (uiMenu != null) uiMenu.SetGemView();
            UIGamePlay uiGamePlay = FindObjectOfType<UIGamePlay>();
            if (uiGamePlay != null)
            {
                uiGamePlay.SetX3CountText();
                uiGamePlay.SetBoomCountText();
            }
        }
    }
}
