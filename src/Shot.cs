/*
 * Moving ball fired by Player and recycled through the pool. Setup applies the ball's sprite and
 * collider size, AddVelocity launches it at a fixed speed, and every collision exit restores that
 * speed while a small gravity builds once it has hit something. SkipTurn and MoveBack tween it
 * back to the player, add one shot there and call ReturnObject.
 */
using UnityEngine;
using DG.Tweening;

public class Shot : ObjectPooling
{
    [SerializeField] private float speed = 15f;
    [SerializeField] private int damage = 1;
    [SerializeField] private float moveBackTime = 0.2f;
    [SerializeField] private float skipTurnTime = 0.4f;
    [SerializeField] private float timeToSpeedUp = 10f;
    private LevelController levelController;

    /// <summary>
    /// Set on the first tile or "Top" hit; from then on gravity slowly grows so the ball drifts
    /// down.
    /// </summary>
    private bool isHit;

    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb2D;
    private CircleCollider2D circleCollider2D;


    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        circleCollider2D = GetComponent<CircleCollider2D>();
        levelController = FindObjectOfType<LevelController>();
    }

    public void Setup(BallData ballData)
    {
        spriteRenderer.sprite = ballData.sprite;
        // Radius is size / 100 minus 0.1, capped at 0.15: size 20 gives 0.1, size 30 gives 0.2 and
        // is capped to 0.15.
        circleCollider2D.radius = (ballData.size / 100f) - 0.1f;
        circleCollider2D.radius = Mathf.Min(circleCollider2D.radius, 0.15f);
    }

    public void AddVelocity(Vector3 aim)
    {
        // Clears hit state and gravity from the previous use, since pooled shots are reused.
        isHit = false;
        rb2D.isKinematic = false;
        rb2D.gravityScale = 0f;
        gameObject.layer = 8;
        Vector2 newAim = new Vector2(aim.x, aim.y);
        rb2D.velocity = newAim.normalized * speed;
    }

    public void SkipTurn(Player newPlayer)
    {
        rb2D.velocity = Vector2.zero;
        // Changing the layer and killing running tweens before the move back to the player.
        gameObject.layer = 14;
        transform.DOKill();
        transform.DOMove(newPlayer.transform.position, skipTurnTime).OnComplete(
            () =>
            {
                newPlayer.AddShot(1);
                StopAllCoroutines();
                ReturnObject();
            }
        );
    }

    public void MoveBack(Player newPlayer)
    {
        rb2D.velocity = Vector2.zero;
        rb2D.isKinematic = true;
        // Snaps to the player's height first, so only the horizontal move is tweened.
        transform.position = new Vector3(transform.position.x, newPlayer.transform.position.y, transform.position.z);
        transform.DOMoveX(newPlayer.transform.position.x, moveBackTime).OnComplete(
            () =>
            {
                newPlayer.AddShot(1);
                StopAllCoroutines();
                ReturnObject();
            }
        );
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Tile tile = collision.gameObject.GetComponent<Tile>();
        if (tile != null)
        {
            levelController.PlayBallHitSound();
            isHit = true;
            tile.TakeDamage(damage);
        }
        else if (!isHit && collision.gameObject.tag == "Top") isHit = true;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Each collision exit sets speed back to speed, so bounces never slow or speed up the
        // ball.
        rb2D.velocity = rb2D.velocity.normalized * speed;

        if (isHit)
        {
            // Gravity grows by 0.002 per exit up to 0.1: about 50 exits reach the cap.
            rb2D.gravityScale += 0.002f;
            rb2D.gravityScale = Mathf.Min(rb2D.gravityScale, 0.1f);
        }
    }
}
