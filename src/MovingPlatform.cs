/*
 * Moves a platform along a sine wave centered on its start position. Setting both flags gives only
 * vertical motion, because the vertical assignment runs last and replaces the horizontal one. If
 * isAffectedByPlate is set, the platform moves only while a toggled flag is on, and each call from
 * a pressure plate flips that flag.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public bool movesHorizontally = true;
    public bool movesVertically = false;
    public float moveDistanceHalf = 1f; //TOTAL movement is double this, both from +x of baseline, and -x of baseline
    public float moveSpeed = 1f;

    /// <summary>
    /// Time advances only while the platform moves, so when a plate stops it and starts it again
    /// the wave picks up at the same phase instead of jumping.
    /// </summary>
    private float elapsedTime = 0f;
    private Vector2 initialPosition;

    [SerializeField]
    private bool isAffectedByPlate = false; //set in inspector
    private bool isPressurePlateActivated = false; //set by OnPressurePlateActivatedOrDeactivated

    void Start()
    {
        // Captured once, so this becomes the fixed center of the wave; z is dropped by the Vector2
        // and later written as 0.
        initialPosition = transform.position;
    }

    void FixedUpdate()
    {
        //Only move if isPressurePlateActivated (applies to isAffectedByPlate == true)
        if (isAffectedByPlate == true && isPressurePlateActivated == true)
        {
            // With moveSpeed 1 the sine repeats every 2π, about 6.28 s; with moveDistanceHalf 1
            // the platform swings from one unit below the center to one unit above it.
            elapsedTime += Time.fixedDeltaTime;

            if (movesHorizontally)
            {
                //Moves horizontally
                transform.position = new Vector3(
                    initialPosition.x + moveDistanceHalf * Mathf.Sin(moveSpeed * elapsedTime),
                    initialPosition.y,
                    0f
                );
            }

            // When both flags are set, this runs after the horizontal assignment and overwrites
            // it, putting x back at the center.
            if (movesVertically)
            {
                //Moves vertically
                transform.position = new Vector3(
                    initialPosition.x,
                    initialPosition.y + moveDistanceHalf * Mathf.Sin(moveSpeed * elapsedTime),
                    0f
                );
            }
        }
        else if (isAffectedByPlate == false)
        {
            // Same motion as above, but it runs every step for platforms not tied to a plate.
            elapsedTime += Time.fixedDeltaTime;

            if (movesHorizontally)
            {
                //Moves horizontally
                transform.position = new Vector3(
                    initialPosition.x + moveDistanceHalf * Mathf.Sin(moveSpeed * elapsedTime),
                    initialPosition.y,
                    0f
                );
            }

            if (movesVertically)
            {
                //Moves vertically
                transform.position = new Vector3(
                    initialPosition.x,
                    initialPosition.y + moveDistanceHalf * Mathf.Sin(moveSpeed * elapsedTime),
                    0f
                );
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        if (movesHorizontally)
        {
            // The line is drawn around the current position, not initialPosition, so in play mode
            // it slides along with the platform.
            Gizmos.DrawLine(new Vector3(transform.position.x - moveDistanceHalf, transform.position.y, 0f),
                            new Vector3(transform.position.x + moveDistanceHalf, transform.position.y, 0f));
        }

        if (movesVertically)
        {
            Gizmos.DrawLine(new Vector3(transform.position.x, transform.position.y - moveDistanceHalf, 0f),
                            new Vector3(transform.position.x, transform.position.y + moveDistanceHalf, 0f));
        }
    }

    //Register OnPressurePlateActivatedOrDeactivated under UnityEvent OnPressurePlateInteraction of button
    public void OnPressurePlateActivatedOrDeactivated()
    {
        // This flips the flag rather than setting it. PressurePlate invokes its event both when
        // lowered and when raised, so the platform moves exactly while the plate is held down, as
        // long as it started raised.
        isPressurePlateActivated = !isPressurePlateActivated;
    }
}
