/*
 * Lets a box ride a moving platform by pinning its rigidbody's y to 0.6 above a platform tagged
 * "MovingPlatform" that it has entered. It also freezes vertical motion while it overlaps any
 * trigger not tagged "Respawn".
 */
using UnityEngine;

public class MoveableBox : MonoBehaviour
{
    private Rigidbody2D rgbd2D;

    public GameObject movingPlatformUnderneath;

    void Start()
    {
        // The rigidbody may be on this object or on a parent, so this trigger can sit on a child
        // of the box.
        rgbd2D = GetComponentInParent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (movingPlatformUnderneath)
        {
            // Physics still sets x, and y follows the platform: a platform at y 2 puts the box at
            // 2.6.
            rgbd2D.position = new Vector2(rgbd2D.position.x, movingPlatformUnderneath.transform.position.y + 0.6f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("MovingPlatform"))
        {
            movingPlatformUnderneath = collision.gameObject;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!collision.CompareTag("Respawn"))
        {
            rgbd2D.constraints |= RigidbodyConstraints2D.FreezePositionY;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving any trigger releases the Y freeze; only leaving the platform forgets it.
        rgbd2D.constraints &= ~RigidbodyConstraints2D.FreezePositionY;

        if (collision.gameObject == movingPlatformUnderneath)
        {
            movingPlatformUnderneath = null;
        }
    }
}
