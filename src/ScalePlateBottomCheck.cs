using System.Collections.Generic;
using UnityEngine;

//So we can get the ~lowest point objects have been placed too (after movement from scale) to see if movement is obstructed
//For boxes that are not wholly on plate still being UNCHANGED by scale: Id boxes BEFORE raised by ground/other boxes
//which possibly already are in senser when not wholly on plate
//For boxes that are not wholly on plate still being CHANGED by scale: Id boxes AFTER raised by ground/other boxes would be the 
//only thing entering senser when boxes not wholly on plate
//Under logic that if bottom part has collided w/someting and the thing is on the plate, that obstructs further scale movement

public class ScalePlateBottomCheck : MonoBehaviour //attached to child of EMPTY GO, since cant ad 2 triggers on 1 obj
{
    public ScalePlate scalePlate;

    private List<Collider2D> collidersInside = new List<Collider2D>();

    /// <summary>
    /// The plate is given the most recently entered collider that is still inside.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("ScalePlate OnTriggerEnter2D called");
        collidersInside.Add(collision);
        scalePlate.bottomCheckCollider = collision;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log("ScalePlate OnTriggerExit2D called");
        // Cleared only once no collider is left overlapping.
        collidersInside.Remove(collision);
        scalePlate.bottomCheckCollider = collidersInside.Count > 0 ? collidersInside[collidersInside.Count - 1] : null;
    }
}
