/*
 * Kills a player or minion that touches its trigger by invoking that character's death event. The
 * player is checked first, so an object with both components gets only the player death.
 */
using UnityEngine;

public class SpikeHazard : MonoBehaviour
{
    void Start()
    {
        Debug.Log("SpikeHazard script correctly set up!");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("SpikeHazard OnTriggerEnter2D called");
        if (collision.GetComponent<PlayerController>())
        {
            Debug.Log("Called");
            collision.GetComponent<PlayerController>().OnPlayerDeath.Invoke();
        }
        else if (collision.GetComponent<MinionController>())
        {
            collision.GetComponent<MinionController>().OnMinionDeath.Invoke();
        }
    }
}
