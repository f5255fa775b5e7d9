/*
 * Sends this character back to the current checkpoint after a death. RespawnCharacter marks the
 * character not alive, plays the fail sound and starts a coroutine. The coroutine sets isBurning
 * on the Animator, waits, clears the flag, moves the Transform and the Rigidbody2D to the current
 * checkpoint's position, and marks the character alive again. The checkpoint index is read again
 * after the wait, so a checkpoint activated during the animation is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Respawn : MonoBehaviour
{
    [SerializeField]
    private GameObject checkpointManager;
    private Transform characterToRespawn;
    private bool hasSoundTriggered;
    private Animator anmtr;

    private void Awake()
    {
        // The character moved is this object's own Transform, so this component must sit on an
        // object that also has a PlayerController, a Rigidbody2D and an Animator.
        characterToRespawn = GetComponent<Transform>();
    }
    // Start is called before the first frame update
    void Start()
    {
        anmtr = GetComponent<Animator>();
    }

    public void RespawnCharacter()
    {
        Debug.Log("Respawn character called!");
        // isAlive is cleared before anything else, so the light hazards, which check it, stop
        // invoking death during the animation.
        characterToRespawn.GetComponent<PlayerController>().isAlive = false;
        Debug.Log("Player is now set dead in respawn character");
        // If the current checkpoint entry is null or destroyed, no sound or animation plays and
        // the character stays not alive.
        if (checkpointManager.GetComponent<CheckpointManager>().checkPoints[checkpointManager.GetComponent<CheckpointManager>().currentCheckpoint] != null)
        {
            if (!hasSoundTriggered)
            {
                SFXManager.instance.PlayOneShot("fail");
                hasSoundTriggered = true;
            }
            hasSoundTriggered = false;
            StartCoroutine(PlayerDeathAnimationPlay());
        }
    }

    private IEnumerator PlayerDeathAnimationPlay()
    {
        anmtr.SetBool("isBurning", true);
        // isBurning stays set on the Animator for this long before the character is moved.
        yield return new WaitForSeconds(1.083f);

        anmtr.SetBool("isBurning", false);
        characterToRespawn.transform.position = checkpointManager.GetComponent<CheckpointManager>().checkPoints[checkpointManager.GetComponent<CheckpointManager>().currentCheckpoint].transform.position;
        // The Rigidbody2D position is set as well, so the physics body matches the new Transform
        // position.
        characterToRespawn.GetComponent<Rigidbody2D>().position = characterToRespawn.transform.position;
        characterToRespawn.GetComponent<PlayerController>().isAlive = true;
        Debug.Log("Character is set back to alive");
    }
}
