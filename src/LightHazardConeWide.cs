/*
 * Kills a character caught in a wide cone of light by casting thirteen rays each physics step. The
 * rays start from a center point and two end points, each at a fixed offset from this object's
 * position. The center fans out seven rays, one straight down and three turned to each side. Each
 * end casts one ray straight down plus two turned rays. Each ray reports only the first collider
 * it meets, so anything in between shields a character from that ray. The hits are checked in a
 * fixed order, and the first one that ends on a Character-tagged collider gets OnPlayerDeath
 * invoked if that character is alive. Lever reads chandelierForThisLight and deactivates this
 * object. While the object is inactive, FixedUpdate is not called, so the light stops killing.
 */
using UnityEngine;

public class LightHazardConeWide : MonoBehaviour
{
    /// <summary>
    /// Length of every ray in world units, the same for all thirteen rays.
    /// </summary>
    [SerializeField]
    private float rayLength = 6.75f;
    /// <summary>
    /// The offsets are added to the position unchanged, so rotating or scaling this object does not
    /// move the ray origins.
    /// </summary>
    [SerializeField]
    private Vector2 centerTrapezoidRayPositionOffset;
    [SerializeField]
    private Vector2 leftTrapezoidRayPositionOffset;
    [SerializeField]
    private Vector2 rightTrapezoidRayPositionOffset;
    /// <summary>
    /// A, B and C are three separate rays on each side of the center, each with its own angle. The
    /// angles are in degrees about the z axis, where positive leans right and negative leans left.
    /// </summary>
    [SerializeField]
    private float centerRightRotAngleA;
    [SerializeField]
    private float centerRightRotAngleB;
    [SerializeField]
    private float centerRightRotAngleC;
    [SerializeField]
    private float centerLeftRotAngleA;
    [SerializeField]
    private float centerLeftRotAngleB;
    [SerializeField]
    private float centerLeftRotAngleC;
    /// <summary>
    /// Each end has these two turned rays in addition to its straight-down ray.
    /// </summary>
    [SerializeField]
    private float leftEndRotAngleEnd;
    [SerializeField]
    private float leftEndRotAngleLeftToRightDiagonal;
    [SerializeField]
    private float rightEndRotAngleEnd;
    [SerializeField]
    private float rightEndRotAngleRightToLeftDiagonal;
    /// <summary>
    /// This field is not read here. Lever sets isLeverActivated on its Animator when the lever is
    /// triggered.
    /// </summary>
    public GameObject chandelierForThisLight;

    void FixedUpdate()
    {
        Vector2 centerPosition = (Vector2)transform.position + centerTrapezoidRayPositionOffset;
        Vector2 leftEndPosition = (Vector2)transform.position + leftTrapezoidRayPositionOffset;
        Vector2 rightEndPosition = (Vector2)transform.position + rightTrapezoidRayPositionOffset;

        // Each angle turns Vector2.down counter-clockwise, giving (sin a, -cos a). For example,
        // -45 gives (-0.707, -0.707), and with rayLength 6.75 that ray ends about 4.77 left of its
        // origin and 4.77 below it.
        Vector2 centerRightRotDirectionA = Quaternion.Euler(0, 0, centerRightRotAngleA) * Vector2.down;
        Vector2 centerRightRotDirectionB = Quaternion.Euler(0, 0, centerRightRotAngleB) * Vector2.down;
        Vector2 centerRightRotDirectionC = Quaternion.Euler(0, 0, centerRightRotAngleC) * Vector2.down;
        Vector2 centerLeftRotDirectionA = Quaternion.Euler(0, 0, centerLeftRotAngleA) * Vector2.down;
        Vector2 centerLeftRotDirectionB = Quaternion.Euler(0, 0, centerLeftRotAngleB) * Vector2.down;
        Vector2 centerLeftRotDirectionC = Quaternion.Euler(0, 0, centerLeftRotAngleC) * Vector2.down;
        Vector2 leftEndRotDirectionEnd = Quaternion.Euler(0, 0, leftEndRotAngleEnd) * Vector2.down;
        Vector2 leftEndRotDirectionLeftToRightDiagonal = Quaternion.Euler(0, 0, leftEndRotAngleLeftToRightDiagonal) * Vector2.down;
        Vector2 rightEndRotDirectionEnd = Quaternion.Euler(0, 0, rightEndRotAngleEnd) * Vector2.down;
        Vector2 rightEndRotDirectionRightToLeftDiagonal = Quaternion.Euler(0, 0, rightEndRotAngleRightToLeftDiagonal) * Vector2.down;

        // These seven rays all start at the center point.
        RaycastHit2D centerVerticalHit = Physics2D.Raycast(centerPosition, Vector2.down, rayLength);
        RaycastHit2D centerRightDiagonalHitA = Physics2D.Raycast(centerPosition, centerRightRotDirectionA, rayLength);
        RaycastHit2D centerRightDiagonalHitB = Physics2D.Raycast(centerPosition, centerRightRotDirectionB, rayLength);
        RaycastHit2D centerRightDiagonalHitC = Physics2D.Raycast(centerPosition, centerRightRotDirectionC, rayLength);
        RaycastHit2D centerLeftDiagonalHitA = Physics2D.Raycast(centerPosition, centerLeftRotDirectionA, rayLength);
        RaycastHit2D centerLeftDiagonalHitB = Physics2D.Raycast(centerPosition, centerLeftRotDirectionB, rayLength);
        RaycastHit2D centerLeftDiagonalHitC = Physics2D.Raycast(centerPosition, centerLeftRotDirectionC, rayLength);

        // Unlike LightHazardCone, both ends also cast straight down.
        RaycastHit2D leftEndVerticalHit = Physics2D.Raycast(leftEndPosition, Vector2.down, rayLength);
        RaycastHit2D rightEndVerticalHit = Physics2D.Raycast(rightEndPosition, Vector2.down, rayLength);

        RaycastHit2D leftEndDiagonalEnd = Physics2D.Raycast(leftEndPosition, leftEndRotDirectionEnd, rayLength);
        RaycastHit2D leftEndDiagonalLeftToRightDiagonal = Physics2D.Raycast(leftEndPosition, leftEndRotDirectionLeftToRightDiagonal, rayLength);
        RaycastHit2D rightEndDiagonalEnd = Physics2D.Raycast(rightEndPosition, rightEndRotDirectionEnd, rayLength);
        RaycastHit2D rightEndDiagonalRightToLeftDiagonal = Physics2D.Raycast(rightEndPosition, rightEndRotDirectionRightToLeftDiagonal, rayLength);

        // Checking order: center vertical, right A, left A, right B, right C, left B, left C,
        // left-end vertical, right-end vertical, then the left end's two turned rays, then the
        // right end's two. The first ray in this order that ends on a Character is the only one
        // handled in this step, even if that character is not alive.
        if (centerVerticalHit.collider != null && centerVerticalHit.transform.CompareTag("Character"))
        {
            // Anything tagged Character must carry a PlayerController, because the result is used
            // without a null check.
            PlayerController vampireController = centerVerticalHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                // The isAlive guard skips a character that is already marked dead, as Respawn
                // marks it during its death animation, so a character standing in the beam is not
                // killed again each step.
                vampireController.OnPlayerDeath.Invoke();
            }
            
        }
        else if (centerRightDiagonalHitA.collider != null && centerRightDiagonalHitA.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerRightDiagonalHitA.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerLeftDiagonalHitA.collider != null && centerLeftDiagonalHitA.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerLeftDiagonalHitA.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerRightDiagonalHitB.collider != null && centerRightDiagonalHitB.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerRightDiagonalHitB.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerRightDiagonalHitC.collider != null && centerRightDiagonalHitC.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerRightDiagonalHitC.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerLeftDiagonalHitB.collider != null && centerLeftDiagonalHitB.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerLeftDiagonalHitB.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerLeftDiagonalHitC.collider != null && centerLeftDiagonalHitC.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerLeftDiagonalHitC.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (leftEndVerticalHit.collider != null && leftEndVerticalHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = leftEndVerticalHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (rightEndVerticalHit.collider != null && rightEndVerticalHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = rightEndVerticalHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (leftEndDiagonalEnd.collider != null && leftEndDiagonalEnd.transform.CompareTag("Character"))
        {
            PlayerController vampireController = leftEndDiagonalEnd.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (leftEndDiagonalLeftToRightDiagonal.collider != null && leftEndDiagonalLeftToRightDiagonal.transform.CompareTag("Character"))
        {
            PlayerController vampireController = leftEndDiagonalLeftToRightDiagonal.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (rightEndDiagonalEnd.collider != null && rightEndDiagonalEnd.transform.CompareTag("Character"))
        {
            PlayerController vampireController = rightEndDiagonalEnd.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (rightEndDiagonalRightToLeftDiagonal.collider != null && rightEndDiagonalRightToLeftDiagonal.transform.CompareTag("Character"))
        {
            PlayerController vampireController = rightEndDiagonalRightToLeftDiagonal.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
    }
}
