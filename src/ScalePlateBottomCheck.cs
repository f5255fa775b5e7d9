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

    /// <summary>
    /// Only the most recently entered collider is kept.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("ScalePlate OnTriggerEnter2D called");
        scalePlate.bottomCheckCollider = collision;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log("ScalePlate OnTriggerExit2D called");
        // Any exit clears it, even if another collider is still overlapping.
        scalePlate.bottomCheckCollider = null;
    }
}
