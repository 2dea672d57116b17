/*
 * Shop button for one gem pack: Start shows the gem count and price, and Buy plays the click sound
 * and passes this pack's store product identifier to IAPTest.Ins.PurchaseButtonClick. Gems are not
 * added here.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemPack : MonoBehaviour
{
    public int id;
    public int count;
    public int cost;
    [SerializeField] private Text gemCountText;
    [SerializeField] private Text costCountText;

    private void Start()
    {
        gemCountText.text = count.ToString();
        costCountText.text = cost.ToString() + " $";
    }

    public void Buy()
    {
        UIMenu uiMenu = FindObjectOfType<UIMenu>();
        // The click sound comes from the menu UI when one exists, otherwise from the gameplay UI.
        if (uiMenu != null) uiMenu.PlayButtonClickSound();
        else FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        // id selects the product: 0 to 5 map in order to the fields below, and any other id
        // returns without starting a purchase.
        switch (id)
        {
            case 0:
                IAPTest.Ins.PurchaseButtonClick(gem_300);
                break;
            case 1:
                IAPTest.Ins.PurchaseButtonClick(gem_550);
                break;
            case 2:
                IAPTest.Ins.PurchaseButtonClick(gem_1200);
                break;
            case 3:
                IAPTest.Ins.PurchaseButtonClick(gem_3900);
                break;
            case 4:
                IAPTest.Ins.PurchaseButtonClick(gem_7000);
                break;
            case 5:
                IAPTest.Ins.PurchaseButtonClick(gem_17000);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Store product identifiers, one per pack size, passed unchanged to the purchase call.
    /// </summary>
    private string gem_300 = "com.ball.bricks.breakgame2019.300gem";
    private string gem_550 = "com.ball.bricks.breakgame2019.550gem";
    private string gem_1200 = "com.ball.bricks.breakgame2019.1200gem";
    private string gem_3900 = "com.ball.bricks.breakgame2019.3900gem";
    private string gem_7000 = "com.ball.bricks.breakgame2019.7000gem";
    private string gem_17000 = "com.ball.bricks.breakgame2019.17000gem";
}
