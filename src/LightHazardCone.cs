/*
 * Kills a character caught in a cone of light by casting seven rays each physics step. The rays
 * start from three points, a center and two ends, each at a fixed offset from this object's
 * position. Each ray points straight down, or down turned by an Inspector angle. Physics2D.Raycast
 * reports only the first collider a ray meets, so an object between the light and a character
 * blocks that ray. The hits are checked in a fixed order, and the first one that ends on a
 * Character-tagged collider gets OnPlayerDeath invoked if that character is alive.
 */
using UnityEngine;

public class LightHazardCone : MonoBehaviour
{
    /// <summary>
    /// Length of every ray in world units, the same for all seven rays.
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
    /// Angles are in degrees about the z axis and turn Vector2.down counter-clockwise, so a
    /// positive value leans the ray right and a negative value leans it left.
    /// </summary>
    [SerializeField] 
    private float centerRightRotAngle;
    [SerializeField] 
    private float centerLeftRotAngle;
    [SerializeField] 
    private float endRightRotAngle;
    [SerializeField] 
    private float endLeftRotAngle;
    [SerializeField] 
    private float endDiagonalRightToLeftAngle;
    [SerializeField] 
    private float endDiagonalLeftToRightAngle;

    void FixedUpdate()
    {
        Vector2 centerPosition = (Vector2)transform.position + centerTrapezoidRayPositionOffset;
        Vector2 leftEndPosition = (Vector2)transform.position + leftTrapezoidRayPositionOffset;
        Vector2 rightEndPosition = (Vector2)transform.position + rightTrapezoidRayPositionOffset;

        // For example, an angle of 30 gives (sin 30, -cos 30) = (0.5, -0.866). With rayLength
        // 6.75, that ray reaches about 3.38 right of its origin and 5.85 below it.
        Vector2 centerRightRotDirection = Quaternion.Euler(0, 0, centerRightRotAngle) * Vector2.down;
        Vector2 centerLeftRotDirection = Quaternion.Euler(0, 0, centerLeftRotAngle) * Vector2.down;
        Vector2 endRightRotDirection = Quaternion.Euler(0, 0, endRightRotAngle) * Vector2.down;
        Vector2 endLeftRotDirection = Quaternion.Euler(0, 0, endLeftRotAngle) * Vector2.down;
        Vector2 endDiagonalRightToLeftDirection = Quaternion.Euler(0, 0, endDiagonalRightToLeftAngle) * Vector2.down;
        Vector2 endDiagonalLeftToRightDirection = Quaternion.Euler(0, 0, endDiagonalLeftToRightAngle) * Vector2.down;

        // The center casts one ray straight down and two turned rays. Each end casts one ray along
        // its end angle and one along its diagonal angle.
        RaycastHit2D centerHit = Physics2D.Raycast(centerPosition, Vector2.down, rayLength);
        RaycastHit2D centerRightDiagonalHit = Physics2D.Raycast(centerPosition, centerRightRotDirection, rayLength);
        RaycastHit2D centerLeftDiagonalHit = Physics2D.Raycast(centerPosition, centerLeftRotDirection, rayLength);
        RaycastHit2D rightEndRightRotHit = Physics2D.Raycast(rightEndPosition, endRightRotDirection, rayLength);
        RaycastHit2D leftRotTrapezoidHit = Physics2D.Raycast(leftEndPosition, endLeftRotDirection, rayLength);
        RaycastHit2D rightEndDiagonalRightToLeftHit = Physics2D.Raycast(rightEndPosition, endDiagonalRightToLeftDirection, rayLength);
        RaycastHit2D leftEndDiagonalLeftToRightHit = Physics2D.Raycast(leftEndPosition, endDiagonalLeftToRightDirection, rayLength);

        // This is an else-if chain, so at most one character is handled per physics step. That
        // character comes from the first ray in order that ends on a Character, even if that
        // character is no longer alive.
        if (centerHit.collider != null && centerHit.transform.CompareTag("Character"))
        {
            // Anything tagged Character must carry a PlayerController, because the result is used
            // without a null check.
            PlayerController vampireController = centerHit.collider.GetComponent<PlayerController>();
            if(vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerRightDiagonalHit.collider != null && centerRightDiagonalHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerRightDiagonalHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (centerLeftDiagonalHit.collider != null && centerLeftDiagonalHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = centerLeftDiagonalHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (rightEndRightRotHit.collider != null && rightEndRightRotHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = rightEndRightRotHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (leftRotTrapezoidHit.collider != null && leftRotTrapezoidHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = leftRotTrapezoidHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (rightEndDiagonalRightToLeftHit.collider != null && rightEndDiagonalRightToLeftHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = rightEndDiagonalRightToLeftHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
        else if (leftEndDiagonalLeftToRightHit.collider != null && leftEndDiagonalLeftToRightHit.transform.CompareTag("Character"))
        {
            PlayerController vampireController = leftEndDiagonalLeftToRightHit.collider.GetComponent<PlayerController>();
            if (vampireController.isAlive)
            {
                vampireController.OnPlayerDeath.Invoke();
            }
        }
    }
}
