/*
 * Tile whose death clears its row and column: it plays the horizontal and vertical effects, then
 * casts 8-unit rays from x = 0 rightward along its row and from y = 0 upward along its column,
 * destroying each tile they hit.
 */
using UnityEngine;

public class BoomAll : Tile
{
    [SerializeField] private LayerMask mask;
    [SerializeField] private BoomHorEffect boomHorEffect;
    [SerializeField] private BoomVerEffect boomVerEffect;

    protected override void Death()
    {
        MyPools.GetObject(boomHorEffect.poolTag).GetComponent<BoomHorEffect>().Play(transform.position.y);
        MyPools.GetObject(boomVerEffect.poolTag).GetComponent<BoomVerEffect>().Play(transform.position.x);
        // Both rays also pass through this tile; its HP is already zero when Death runs, so
        // TakeDamage returns at once for it.
        RaycastHit2D[] hitsHor = Physics2D.RaycastAll(new Vector2(0f, transform.position.y), Vector2.right, 8f, mask);
        if (hitsHor.Length != 0)
        {
            foreach (RaycastHit2D hit in hitsHor)
            {
                Tile tile = hit.collider.GetComponent<Tile>();
                if (tile != null) tile.DestroyByBoom();
            }
        }
        RaycastHit2D[] hitsVer = Physics2D.RaycastAll(new Vector2(transform.position.x, 0), Vector2.up, 8f, mask);
        if (hitsVer.Length != 0)
        {
            foreach (RaycastHit2D hit in hitsVer)
            {
                Tile tile = hit.collider.GetComponent<Tile>();
                if (tile != null) tile.DestroyByBoom();
            }
        }
    }
}
