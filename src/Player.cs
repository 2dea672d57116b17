/*
 * Controls the launcher: during a turn it draws a dotted aim line toward the pointer and, on
 * release, fires its stored shots one at a time from the pool. OnTurn opens a turn by paying out
 * banked shots and enabling shooting. Update then moves through aiming, releasing and timed
 * firing; when the count reaches zero it starts the level's speed-up, shows the skip button and
 * calls ReturnObject. Shots call AddShot as they come back, refilling the count for the next turn.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Player : ObjectPooling
{
    /// <summary>
    /// Counts every shot added through AddShot since the last OnEnable.
    /// </summary>
    public static int totalShotCount;
    public static bool x3On;
    /// <summary>
    /// While set, input is ignored unless a volley is already firing.
    /// </summary>
    public static bool uiOn;

    /// <summary>
    /// Static; shotAdded is banked during a turn, paid out by OnTurn and dropped when a game
    /// starts.
    /// </summary>
    public static int startShotCount = 50;
    public static int shotAdded = 0;

    [SerializeField] private float aimSpeed = 10f;
    [SerializeField] private float shotInterval = 0.1f;

    /// <summary>
    /// Shots left to fire; Update takes one per shot and AddShot adds to it.
    /// </summary>
    private int currentShotCount;

    [SerializeField] private Shot currentShot;
    [SerializeField] private TextMesh shotCountText;

    [HideInInspector] public bool isShooting;
    /// <summary>
    /// Time of the last fired shot, used to space shots by shotInterval.
    /// </summary>
    private float currentTime;
    private Vector3 mousePosition;
    private bool canShoot;
    private UIGamePlay uiGamePlay;
    private LevelController levelController;

    [SerializeField] private GameObject aimBall;
    /// <summary>
    /// Reused dot objects for the aim line: aimBalls for the first segment, aimBalls2 for the
    /// reflected one. DrawLine grows them on demand.
    /// </summary>
    private List<GameObject> aimBalls;
    private List<GameObject> aimBalls2;
    private List<GameObject> aimBalls3;

    private SpriteRenderer spriteRenderer;

    private bool holding;
    [SerializeField] private ItemX3Effect itemX3Effect;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // Each activation starts with shooting locked until OnTurn and the shot total at zero.
        holding = false;
        canShoot = false;
        isShooting = false;
        totalShotCount = 0;
        SetShotCountView();
        SetUpSprite();
    }

    private void Start()
    {
        aimBalls = new List<GameObject>();
        aimBalls2 = new List<GameObject>();
        aimBalls3 = new List<GameObject>();
        uiGamePlay = FindObjectOfType<UIGamePlay>();
        levelController = FindObjectOfType<LevelController>();
    }

    void Update()
    {
        // No input while shooting is locked, while a UI is open before a volley starts, or after
        // game over.
        if (!canShoot || (uiOn && !isShooting) || levelController.gameOver) return;
        // aim and shoot
        if (Input.GetMouseButton(0) && !isShooting)
        {
            // A second finger cancels aiming for this frame.
            if (Input.touchCount > 1) return;
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0f;

            // An invalid aim hides the line and skips drawing.
            if (CheckMousePosition()) return;

            SetAim(true);
        }
        else if (Input.GetMouseButtonUp(0) && !isShooting)
        {
            if (Input.touchCount > 1) return;

            SetAim(false);
            // Releasing over an invalid aim cancels the volley, so the player can aim again.
            if (CheckMousePosition()) return;

            isShooting = true;
            BotWall.firstBallHit = false;
        }
        else
        {
            // With shotInterval 0.1, a volley of 20 shots takes about 2 seconds.
            if (Time.time - currentTime > shotInterval && currentShotCount > 0 && isShooting)
            {
                uiGamePlay.HideBotBar();
                currentTime = Time.time;
                Shoot();
                currentShotCount -= 1;
                SetShotCountView();
                // After the last shot the level speeds up, the skip button appears and
                // ReturnObject is called on the player.
                if (currentShotCount == 0)
                {
                    levelController.StartSpeedUp();
                    uiGamePlay.SkipTurnOn();
                    ReturnObject();
                }
            }
        }

    }

    public void OnTurn()
    {
        AddShot(shotAdded);
        shotAdded = 0;
        SetShotCountView();
        canShoot = true;

        uiGamePlay.HideBotBar();
        uiGamePlay.BotBarOn();
    }

    private void Shoot()
    {
        // adding velocity to shot
        Vector3 aim = mousePosition - transform.position;
        aim.z = 0f;
        GameObject shotObject = MyPools.GetObject(currentShot.poolTag);
        shotObject.transform.position = transform.position;
        Shot newShot = shotObject.GetComponent<Shot>();
        newShot.Setup(Data.data.GetCurrentBallData());
        newShot.AddVelocity(aim);
    }

    private void SetAim(bool on)
    {
        if (!on)
        {
            foreach (GameObject ball in aimBalls) ball.SetActive(false);
            foreach (GameObject ball in aimBalls2) ball.SetActive(false);
            foreach (GameObject ball in aimBalls3) ball.SetActive(false);
        }
        else
        {
            Vector2 origin = new Vector2(transform.position.x, transform.position.y);
            Vector2 direction = new Vector2(mousePosition.x, mousePosition.y) - origin;

            RaycastHit2D hit = DrawLine(origin, direction, aimBalls);

            // The second segment starts 0.001 units along the reflected direction so its raycast
            // does not hit the same surface again.
            Vector2 reflect = Vector2.Reflect(direction, hit.normal.normalized);
            DrawLine(hit.point + reflect * 0.001f, reflect, aimBalls2);
        }
    }

    private RaycastHit2D DrawLine(Vector2 origin, Vector2 direction, List<GameObject> pool)
    {
        RaycastHit2D hit = Physics2D.Raycast(origin, direction, Mathf.Infinity, 7168);
        Vector2 hitPoint = hit.point;
        // Three dots per unit of distance: a hit 2 units away gives 6 dots.
        int dotCount = Mathf.RoundToInt((hitPoint - origin).magnitude * 3);
        int poolCount = pool.Count;

        if (dotCount > poolCount)
        {
            for (int i = 0; i < dotCount - poolCount; i++)
            {
                GameObject ball = Instantiate(aimBall);
                pool.Add(ball);
                ball.SetActive(false);
            }
        }
        else if (dotCount < poolCount)
        {
            // Turns off the dots past the new count; the loop below switches back on any dot below
            // dotCount.
            for (int i = dotCount - 1; i < poolCount; i++)
            {
                if (i >= 0) pool[i].SetActive(false);
            }
        }

        for (int i = 0; i < dotCount; i++)
        {
            // t runs from 0 to (dotCount-1)/dotCount, so the last dot stops just short of the hit
            // point.
            Vector2 position = Vector2.Lerp(origin, hitPoint, (float)i / dotCount);
            GameObject ball = pool[i];
            ball.transform.position = new Vector3(position.x, position.y, 0f);
            ball.SetActive(true);
        }

        return hit;
    }

    private bool CheckMousePosition()
    {
        Vector3 aim = mousePosition - transform.position;
        float angle1, angle2;
        if (mousePosition.x <= transform.position.x)
        {
            // For leftward aim, Atan2 gives an angle near 180, so 180 minus it is the elevation
            // above horizontal: aim (-1, 1) gives 135 and then 45.
            angle1 = Mathf.Abs(180 - Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg);
            // Minimum elevation, toward a point 0.5 units up at x = -0.5 (x = 8.5 on the right).
            // For a player at x = 4 it is about 6.3 degrees, so flatter aims are rejected.
            angle2 = Mathf.Abs(Mathf.Atan2(0.5f, transform.position.x + 0.5f) * Mathf.Rad2Deg);
        }
        else
        {
            angle1 = Mathf.Abs(Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg);
            angle2 = Mathf.Abs(Mathf.Atan2(0.5f, 8.5f - transform.position.x) * Mathf.Rad2Deg);
        }
        // Also rejects pointers at or above y = 9 and at or below the player's height.
        if (mousePosition.y >= 9f || angle1 < angle2 || mousePosition.y <= transform.position.y)
        {
            SetAim(false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds to both the running total and the shots left, then refreshes the label.
    /// </summary>
    public void AddShot(int num)
    {
        totalShotCount += num;
        currentShotCount += num;

        SetShotCountView();
    }

    public void SetShotCountView()
    {
        shotCountText.text = "x" + currentShotCount.ToString();
    }

    public void SetUpSprite()
    {
        spriteRenderer.sprite = Data.data.GetShotSprite(GameData.CurrentBallID);
    }

    public void ItemX3Use()
    {
        // Sets the static x3 flag, adds 20 shots to the current volley and plays the item effect
        // at the player.
        x3On = true;
        AddShot(20);
        MyPools.GetObject(itemX3Effect.poolTag).GetComponent<ItemX3Effect>()
            .Play(transform.position);
    }
}
