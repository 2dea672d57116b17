/*
 * Tile whose death plays a vertical beam effect at its column and destroys each tile on mask hit
 * by an 8-unit ray cast upward from y = 0 at its x position.
 */
using UnityEngine;

public class BoomVer : Tile
{
    [SerializeField] private LayerMask mask;
    [SerializeField] private BoomVerEffect boomVerEffect;

    protected override void Death()
    {
        MyPools.GetObject(boomVerEffect.poolTag).GetComponent<BoomVerEffect>().Play(transform.position.x);
        RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, 0), Vector2.up, 8f, mask);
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
