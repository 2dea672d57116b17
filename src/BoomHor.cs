/*
 * Tile whose death plays a horizontal beam effect at its row and destroys each tile on mask hit by
 * an 8-unit ray cast rightward from x = 0 at its height.
 */
using UnityEngine;

public class BoomHor : Tile
{
    [SerializeField] private LayerMask mask;
    [SerializeField] private BoomHorEffect boomHorEffect;

    protected override void Death()
    {
        MyPools.GetObject(boomHorEffect.poolTag).GetComponent<BoomHorEffect>().Play(transform.position.y);
        RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(0f, transform.position.y), Vector2.right, 8f, mask);
        if (hits.Length != 0)
        {
            foreach (RaycastHit2D hit in hits)
            {
                Tile tile = hit.collider.GetComponent<Tile>();
                if (tile != null) tile.DestroyByBoom();
            }
        }
    }
}
