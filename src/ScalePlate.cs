using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the total weight resting on this plate. The heavier plate moves both itself and its
/// partner, while the lighter or equal plate only eases itself back.
/// </summary>
public class ScalePlate : MonoBehaviour
{
    [HideInInspector]
    public float defaultPlateHangingDistance = -1f; //Set by Scale on Awake

    public Transform otherScalePlate;

    private Vector3 originalPos; //lowered pivot

    //How much weight is on each plate based purely on what objects are on top
    //ALTER THROUGH OnTriggerEnter2D() and OnTriggerExit2D() ONLY
    public float weightOnTop = 0f;

    private List<GameObject> objectsOnTop = new List<GameObject>();

    private List<Collider2D> collidersOnTop = new List<Collider2D>();

    //For have not been lifted boxes, and boxes wholly on plate but raised by ground floor
    private int bottomCheckLayerMask;
    [HideInInspector] public Collider2D bottomCheckCollider = null;

    void Start()
    {
        originalPos = transform.position;
        bottomCheckLayerMask =
            LayerMask.GetMask("BoxBeforeLifted") |
            LayerMask.GetMask("BoxAfterLifted") |
            LayerMask.GetMask("Ground") |
            LayerMask.GetMask("Character") |
            LayerMask.GetMask("FatMinion");

    }

    //objects and their weights are added/removed here
    void FixedUpdate()
    {

        //Debugging purpouses:

        if (bottomCheckCollider != null)
        {
            Debug.Log("bottomCheckCollider: " + bottomCheckCollider);
        }

        //===============================


        if (weightOnTop > otherScalePlate.GetComponent<ScalePlate>().weightOnTop &&
                   bottomCheckCollider == null)
        {
            transform.position += new Vector3(0, -1f * Time.fixedDeltaTime, 0);
            otherScalePlate.position += new Vector3(0, 1f * Time.fixedDeltaTime, 0);

            //Sometimes breaks, if it does it's because hanging distance is wrong
            //set it to scale.childhanginglength * Mathf.Tan(30f)
            //Position variation due to floating point errors appears to be negligible
            //Not read, corrective measures unnecessary
            if (Mathf.Abs(transform.position.y - originalPos.y) >= defaultPlateHangingDistance)
            {
                transform.position = new Vector3(
                    transform.position.x,
                    originalPos.y + Mathf.Sign(transform.position.y - originalPos.y) * defaultPlateHangingDistance,
                    0);

                // Clamped against this plate's start height, which holds only because Scale puts
                // both plates at the same height. z becomes 0 from the two-argument constructor.
                otherScalePlate.position = new Vector3(
                    otherScalePlate.position.x,
                    originalPos.y + Mathf.Sign(otherScalePlate.position.y - originalPos.y) * defaultPlateHangingDistance
                );
            }
        }
        else if (Mathf.Approximately(weightOnTop, otherScalePlate.GetComponent<ScalePlate>().weightOnTop) &&
                !Mathf.Approximately(transform.position.y, originalPos.y))
        {
            float distanceToGo = transform.position.y - originalPos.y;
            // Min keeps the last step from overshooting the rest height. Each plate returns on its
            // own.
            float move = Mathf.Min(Mathf.Abs(distanceToGo), 1f * Time.fixedDeltaTime);
            transform.position -= Mathf.Sign(distanceToGo) * new Vector3(0, move, 0);
        }

    }

    //objects added and weighst calculated
    private void OnTriggerEnter2D(Collider2D collision)
    {
        collidersOnTop.Add(collision);
        // Each CommonObjectSettings is counted once. The list stops objects with several
        // colliders, or repeated enters, from adding their weight twice.
        foreach (CommonObjectSettings item in collision.gameObject.GetComponentsInChildren<CommonObjectSettings>())
        {
            Debug.Log(objectsOnTop);
            if (!objectsOnTop.Contains(item.gameObject))
            {
                Debug.Log("objectOnTop doesn't contain " + item.gameObject + ". Adding it");
                objectsOnTop.Add(item.gameObject);
                weightOnTop += item.weightOfThisObject;
            }

        }
        Debug.Log("weighOnTop on enter: " + weightOnTop);

    }

    //objects removed and weights subtracted
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Weight is only subtracted for objects that were counted on enter, once none of the
        // colliders that carry them is left on the plate.
        collidersOnTop.Remove(collision);
        foreach (CommonObjectSettings item in collision.gameObject.GetComponentsInChildren<CommonObjectSettings>())
        {
            if (objectsOnTop.Contains(item.gameObject) && !collidersOnTop.Exists(c => item.transform.IsChildOf(c.transform)))
            {
                objectsOnTop.Remove(item.gameObject);
                weightOnTop -= item.weightOfThisObject;
            }
        }
        Debug.Log("weighOnTop on exit: " + weightOnTop);
    }


}
