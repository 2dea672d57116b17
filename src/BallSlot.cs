/*
 * Renders one entry of the ball shop and handles its click. Setup(ballOwn, ballData) stores the
 * ownership record and catalogue data, then draws one of three states. The parameterless Setup
 * redraws from those stored values, so it works only after the two-argument call. OnClick either
 * selects an owned ball or buys a locked one with gems, then redraws every slot in the scene so
 * the USING marker and lock states stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallSlot : MonoBehaviour
{
    [SerializeField] private Image ImageBall;
    [SerializeField] private Image BgImage;
    [SerializeField] private Sprite norBG;
    [SerializeField] private Sprite yellowBG;
    [SerializeField] private Text ballSizeText;
    [SerializeField] private Text selectText;
    [SerializeField] private Text ballCost;
    [SerializeField] private GameObject Unlock;

    /// <summary>
    /// Set only by the two-argument Setup; OnClick and the parameterless Setup both read them.
    /// </summary>
    private BallOwn ballOwn;
    private BallData ballData;

    public void Setup(BallOwn ballOwn, BallData ballData)
    {
        this.ballOwn = ballOwn;
        this.ballData = ballData;
        ImageBall.sprite = ballData.sprite;
        ballSizeText.text = ballData.size.ToString() + " mm";
        // Three states: locked shows the cost, owned and current shows USING on the yellow
        // background, and owned otherwise shows USE on the normal background.
        if (ballOwn.isUnlock)
        {
            Unlock.SetActive(false);
            selectText.gameObject.SetActive(true);
            if (ballOwn.id == GameData.CurrentBallID)
            {
                selectText.color = new Color(255f, 252f, 0f);
                selectText.text = "USING";
                BgImage.sprite = yellowBG;
                // Returning here keeps the USE branch below from overwriting the current ball's
                // look.
                return;
            }
            selectText.color = Color.white;
            selectText.text = "USE";
            BgImage.sprite = norBG;
        }
        else
        {
            selectText.gameObject.SetActive(false);
            Unlock.SetActive(true);
            ballCost.text = ballData.cost.ToString();
        }
    }

    public void Setup()
    {
        ImageBall.sprite = ballData.sprite;
        ballSizeText.text = ballData.size.ToString() + " mm";
        // Same three-state drawing as the two-argument Setup, using the stored ballOwn and
        // ballData.
        if (ballOwn.isUnlock)
        {
            Unlock.SetActive(false);
            selectText.gameObject.SetActive(true);
            if (ballOwn.id == GameData.CurrentBallID)
            {
                selectText.color = new Color(255f, 252f, 0f);
                selectText.text = "USING";
                BgImage.sprite = yellowBG;
                return;
            }
            selectText.color = Color.white;
            selectText.text = "USE";
            BgImage.sprite = norBG;
        }
        else
        {
            selectText.gameObject.SetActive(false);
            Unlock.SetActive(true);
            ballCost.text = ballData.cost.ToString();
        }
    }

    public void OnClick()
    {
        UIMenu uiMenu = FindObjectOfType<UIMenu>();
        if (uiMenu != null) uiMenu.PlayButtonClickSound();
        else FindObjectOfType<UIGamePlay>().PlayButtonClickSound();
        // if owned
        if (ballOwn.isUnlock)
        {
            // Selecting stores the new current ball ID, then re-skins the player and every AddShot
            // in the scene.
            GameData.CurrentBallID = ballOwn.id;
            Player player = FindObjectOfType<Player>();
            if (player != null) player.SetUpSprite();
            AddShot[] addShots = FindObjectsOfType<AddShot>();
            foreach (AddShot addShot in addShots)
            {
                if (addShot != null) addShot.SetUpSprite();
            }
        }
        // not owned
        else
        {
            // isEnough
            if (ballData.cost <= GameData.Gem)
            {
                GameData.Gem -= ballData.cost;
                if (uiMenu != null) uiMenu.SetGemView();
                ballOwn.isUnlock = true;
                // Reads the whole Ball_Fref, replaces the entry at index ballOwn.id and assigns it
                // back, so the entries must sit at the index equal to their ID.
                BallFref ballFref = GameData.Ball_Fref;
                ballFref.ballOwns[ballOwn.id] = ballOwn;
                GameData.Ball_Fref = ballFref;
            }
            else FindObjectOfType<PanelShop>().GemTabON();
        }

        // Redraws every slot, not only this one, since a selection or purchase changes what other
        // slots show.
        BallSlot[] ballSlots = FindObjectsOfType<BallSlot>();
        foreach (BallSlot ballSlot in ballSlots) ballSlot.Setup();
    }
}
