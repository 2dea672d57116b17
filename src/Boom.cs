/*
 * Bomb tile that, on death, destroys every other tile inside an axis-aligned box of xRange by
 * yRange units centred on it, then plays a pooled explosion effect.
 */
using UnityEngine;

public class Boom : Tile
{
    [SerializeField] private int xRange;
    [SerializeField] private int yRange;
    [SerializeField] private LayerMask mask;
    [SerializeField] private BoomDieEffect boomDieEffect;

    protected override void Death()
    {
        // Example: xRange 3 and yRange 3 reach 1.5 units each way from the centre; only colliders
        // on mask are found.
        Collider2D[] hits = Physics2D.OverlapBoxAll(new Vector2(transform.position.x, transform.position.y),
            new Vector2(xRange, yRange), 0f, mask);
        if (hits.Length != 0)
        {
            foreach (Collider2D hit in hits)
            {
                Tile tile = hit.GetComponent<Tile>();
                if (tile != null && tile != this) tile.DestroyByBoom();
            }
        }
        MyPools.GetObject(boomDieEffect.poolTag).GetComponent<BoomDieEffect>().Play(transform.position);
    }
}
