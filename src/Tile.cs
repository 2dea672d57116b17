/*
 * Base for destructible tiles that are fetched from and returned to pools. Setup sets the starting
 * HP; TakeDamage lowers it, plays the hit effect and, on reaching zero, reports to
 * LevelController, runs the subclass Death hook and calls ReturnObject. Bomb subclasses reuse
 * DestroyByBoom to kill other tiles, which can chain across the grid.
 */
using UnityEngine;
using DG.Tweening;

public class Tile : ObjectPooling
{
    protected int startHP;
    protected int currentHP;
    [SerializeField] private TextMesh HPtext;
    protected LevelController levelController;
    [SerializeField] protected ParticleSystem hitEffect;

    protected virtual void Start()
    {
        levelController = FindObjectOfType<LevelController>();
    }

    public virtual void Setup(int startHP)
    {
        this.startHP = startHP;
        currentHP = startHP;

        SetHPView();
    }

    public void MoveDown()
    {
        transform.DOMoveY(transform.position.y - 1f, 0.2f);
    }

    public void MoveUp()
    {
        transform.DOMoveY(transform.position.y + 1f, 0.1f);
    }

    public virtual void TakeDamage(int damage)
    {
        // Already-dead tiles ignore damage, which stops a chain of bombs from killing the same
        // tile twice.
        if (currentHP <= 0) return;
        currentHP -= damage;
        PlayHitEffect();
        SetHPView();
        if (currentHP <= 0)
        {
            // Clamped so overkill damage still leaves zero.
            currentHP = 0;

            // Order matters: the level is told first, then Death runs its effects or bomb chain,
            // then ReturnObject is called.
            levelController.TileDestroyed();

            Death();
            ReturnObject();
        }
    }

    /// <summary>
    /// Hook for subclasses; the base tile does nothing extra on death.
    /// </summary>
    protected virtual void Death()
    {

    }

    private void SetHPView()
    {
        HPtext.text = currentHP.ToString();
    }

    public void DestroyByBoom()
    {
        // Deals exactly the remaining HP, so any living tile dies in one call.
        TakeDamage(currentHP);
    }

    public int GetStartHP()
    {
        return startHP;
    }

    protected void PlayHitEffect()
    {
        // Does not restart an effect that is still playing.
        if (hitEffect.isPlaying) return;
        hitEffect.Play();
    }
}
