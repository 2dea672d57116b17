using UnityEngine;

/// <summary>
/// The bottom wall: the first ball down after a release sets the next player there, and every ball
/// that lands moves back to it.
/// </summary>
public class BotWall : MonoBehaviour
{
    public static bool firstBallHit;
    public GameObject player;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Shot shot = collision.gameObject.GetComponent<Shot>();
        if (shot == null) return;
        if (!firstBallHit)
        {
            firstBallHit = true;
            player = MyPools.GetObject("player");
            player.transform.position = new Vector3(collision.transform.position.x, LevelController.LAUNCH_Y, 0f);
        }
        shot.MoveBack(player.GetComponent<Player>());
    }
}
