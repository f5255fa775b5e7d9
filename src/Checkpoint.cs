/*
 * Makes this object a respawn checkpoint when a living player enters its trigger, marking it
 * activated and starting its trigger animation. The first such entry also plays a sound and can
 * bring a configured minion to the checkpoint. Before moving the minion, any box it carries is
 * detached and the minion's collider is restored. The minion plays its appearing animation for 0.8
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    /// <summary>
    /// Set true on every entry by a living player and never cleared in this class.
    /// </summary>
    public bool isActivated = false;
    // When respawning on the Checkpoint if you come back to the old checkpoint
    bool isCheckpointAlreadySet = false;
    Animator animator;

    [Header("Leave Empty Unless Needed")]
    [SerializeField] bool doesMinionTeleport = false;
    [SerializeField] Vector2 minionTeleportOffset = Vector2.zero;
    [SerializeField] GameObject minionToTeleport;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<PlayerController>() != null && col.GetComponent<PlayerController>().isAlive)
        {
            animator.SetBool("IsTriggered", true);
            isActivated = true; // Set to be the current checkpoint to respawn at.
            // Sound and teleport run only on the first entry, so returning to this checkpoint
            // repeats neither.
            if (isCheckpointAlreadySet == false)
            {
                SFXManager.instance.PlayOneShot("checkpointfire");
                // Skips the teleport while the minion's appearing state is already set, for
                // example during another checkpoint's 0.8-second coroutine.
                if(doesMinionTeleport && minionToTeleport != null && !minionToTeleport.GetComponent<Animator>().GetBool("isAppearing"))
                {
                    StartCoroutine(AppearAnimation());
                    TeleportMinionToCheckpoint();
                }
                isCheckpointAlreadySet = true;
            }
        }
    }

    void TeleportMinionToCheckpoint()
    {
        Vector2 newPosition = new Vector2(transform.position.x + minionTeleportOffset.x, transform.position.y + minionTeleportOffset.y);

        // The search includes the minion's own transform, and the loop stops after the first box
        // tagged this way.
        foreach(Transform transforms in minionToTeleport.GetComponentsInChildren<Transform>())
        {
            if(transforms.CompareTag("MoveableBox"))
            {
                Debug.Log("Unparenting Moveable box because it is getting teleported!");
                transforms.SetParent(null);
                // The released box keeps its x position and rotation fixed, so it can only move
                // vertically.
                transforms.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
                transforms.GetComponent<Rigidbody2D>().isKinematic = false;
                transforms.gameObject.layer = LayerMask.NameToLayer("BoxBeforeLifted");
                minionToTeleport.GetComponent<Animator>().SetBool("isBoxOnTop", false);
                minionToTeleport.GetComponent<BoxCollider2D>().offset = minionToTeleport.GetComponent<MinionController>().originalBoxCollider2DOffset;
                minionToTeleport.GetComponent<BoxCollider2D>().size = minionToTeleport.GetComponent<MinionController>().originalBoxCollider2DSize;
                break;
            }
        }
        if(doesMinionTeleport && minionToTeleport != null)
        {
            // With the checkpoint at (10, 2) and an offset of (1, 0.5), the minion lands at (11,
            // 2.5) with z set to 0.
            minionToTeleport.transform.position = new Vector3(newPosition.x, newPosition.y);
        }
    }

    IEnumerator AppearAnimation()
    {
        minionToTeleport.GetComponent<Animator>().SetBool("isAppearing", true);
        yield return new WaitForSeconds(0.8f);
        minionToTeleport.GetComponent<Animator>().SetBool("isAppearing", false);
    }
}
