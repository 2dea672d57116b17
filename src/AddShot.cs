using UnityEngine;

/// <summary>
/// The +ball pickup: a Shot passing through banks one ball for the next turn.
/// </summary>
public class AddShot : ObjectPooling
{
    private void OnEnable()
    {
        SetUpSprite();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Shot>() == null) return;
        // Banked balls are paid out by Player.OnTurn.
        Player.shotAdded++;
        ReturnObject();
    }

    public void SetUpSprite()
    {
        GetComponent<SpriteRenderer>().sprite = Data.data.GetShotSprite(GameData.CurrentBallID);
    }
}
