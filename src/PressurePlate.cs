/*
 * Lowers a plate while a box tagged "MoveableBox" or an object with a MinionController stays on
 * its trigger, and raises it when that object leaves. The same UnityEvent fires on both changes.
 * Two flags record which kind of object is holding the plate down, and a third makes sure the
 * lowering is applied only once per press. Listeners get no state and must track it themselves,
 * which is why MovingPlatform toggles. Start caches the position and scale that raising restores.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressurePlate : MonoBehaviour
{
    [SerializeField]
    private UnityEvent OnPressurePlateInteraction;

    //Lowered Position - CHILD OF PLATE GO, not plate itself
    [Space(10)]
    [Header("Lowered Position: Alter Child Instead of This")]
    [SerializeField]
    private Transform loweredPosition;

    /// <summary>
    /// Only the y part of this is used when restoring on release.
    /// </summary>
    private Vector3 pressurePlateScale;
    private Vector2 originalPos;

    private bool alreadyHeldDownByCrate = false;
    private bool alreadyHeldDownByMinion = false;
    private bool alreadyScaledDown = false;
    void Start()
    {
        // Cached before any lowering, so raising snaps the plate back to this exact point.
        originalPos = transform.position;
        pressurePlateScale = this.gameObject.transform.localScale;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Once either flag is set, later stays are ignored, so a second box or minion does not
        // lower the plate or fire the event again.
        if (!alreadyHeldDownByCrate && !alreadyHeldDownByMinion)
        {
            if (other.CompareTag("MoveableBox"))
            {

                //lower the plate
                if (!alreadyScaledDown)
                {
                    this.GetComponent<SpriteRenderer>().color = Color.gray;
                    // Halves the current y scale, for example 1 becomes 0.5, and moves the plate
                    // to the child marker's world position.
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * 0.5f, transform.localScale.z);
                    transform.position = loweredPosition.transform.position;
                    if (OnPressurePlateInteraction != null)
                    {
                        OnPressurePlateInteraction.Invoke();
                    }
                    // An object that is both tagged as a box and has a MinionController passes
                    // both checks in one call; this flag stops the second block from halving the
                    // scale again or invoking the event twice.
                    alreadyScaledDown = true;
                }

                alreadyHeldDownByCrate = true;
            }

            if (other.GetComponent<MinionController>() != null)
            {

                //lower the plate
                if (!alreadyScaledDown)
                {
                    this.GetComponent<SpriteRenderer>().color = Color.gray;
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * 0.5f, transform.localScale.z);
                    transform.position = loweredPosition.transform.position;
                    if (OnPressurePlateInteraction != null)
                    {
                        OnPressurePlateInteraction.Invoke();
                    }
                    alreadyScaledDown = true;
                }

                alreadyHeldDownByMinion = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (alreadyHeldDownByCrate && !alreadyHeldDownByMinion)
        {
            if (other.CompareTag("MoveableBox"))
            {
                //Makes it raise
                this.GetComponent<SpriteRenderer>().color = Color.black;
                // Only y comes back from the cached scale, while x and z keep their current
                // values.
                transform.localScale = new Vector3(transform.localScale.x, pressurePlateScale.y, transform.localScale.z);
                transform.position = originalPos;
                if (OnPressurePlateInteraction != null)
                {
                    // Release fires the same event as lowering, so listeners can tell the two
                    // apart only by counting calls.
                    OnPressurePlateInteraction.Invoke();
                }
                alreadyHeldDownByCrate = false;
                // Clearing both flags lets the next stay lower the plate again.
                alreadyScaledDown = false;
            }
        }
        else if (!alreadyHeldDownByCrate && alreadyHeldDownByMinion)
        {
            if (other.GetComponent<MinionController>() != null)
            {
                //Makes it raise
                this.GetComponent<SpriteRenderer>().color = Color.black;
                transform.localScale = new Vector3(transform.localScale.x, pressurePlateScale.y, transform.localScale.z);
                transform.position = originalPos;
                if (OnPressurePlateInteraction != null)
                {
                    OnPressurePlateInteraction.Invoke();
                }
                alreadyHeldDownByMinion = false;
                alreadyScaledDown = false;
            }
        }

    }

}
