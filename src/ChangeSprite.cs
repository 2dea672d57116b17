/*
 * Sets a tile's sprite from its HP through Data.data, using the square or triangle sprite set
 * chosen by type.
 */
using UnityEngine;

public class ChangeSprite : MonoBehaviour
{
    private NormalTile tile;
    public enum TYPE { SQUARE, TRIANGLE }
    public TYPE type;

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        tile = GetComponent<NormalTile>();
    }

    private void Start()
    {
        // Uses the HP stored by the tile's Setup; if Setup has not yet run, that value is still
        // zero.
        ChangeRandomSprite(tile.GetStartHP());
    }

    public void ChangeRandomSprite(int currentHP)
    {
        if (type == TYPE.SQUARE)
        {
            spriteRenderer.sprite = Data.data.GetSquareSpriteByHP(currentHP);
        }
        else if (type == TYPE.TRIANGLE)
        {
            spriteRenderer.sprite = Data.data.GetTriangleSpriteByHP(currentHP);
        }
    }
}
