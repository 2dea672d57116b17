/*
 * Basic HP tile that keeps its sprite matched to its current HP through ChangeSprite and plays a
 * pooled break effect when destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class NormalTile : Tile
{
    private ChangeSprite changeSprite;
    [SerializeField] private TileDieEffcect tileDieEffcect;

    private void Awake()
    {
        changeSprite = GetComponent<ChangeSprite>();
    }

    public override void Setup(int startHP)
    {
        base.Setup(startHP);
        changeSprite.ChangeRandomSprite(startHP);
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);
        // Runs after the base call, so on the killing hit it sets the HP-0 sprite after
        // ReturnObject has already run.
        changeSprite.ChangeRandomSprite(currentHP);
        
    }

    protected override void Death()
    {
        base.Death();
        PlayDieEffect();
    }

    protected void PlayDieEffect()
    {
        MyPools.GetObject(tileDieEffcect.poolTag).GetComponent<TileDieEffcect>().Play(transform.position);
    }
}
