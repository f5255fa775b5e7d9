/*
 * Kills a character that stays inside this light's trigger while no moving platform has entered
 * it. After any MovingPlatform-tagged collider has been seen, isPlateBlockingLight stays true and
 * the light kills no one.
 */
using UnityEngine;

public class LightHazardBox : MonoBehaviour
{
   private bool isPlateBlockingLight;
   private PlayerController vampireController;

    //Light is constantly colliding so use an if OnTriggerStay2D
    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.CompareTag("Character") && !isPlateBlockingLight)
        {
            vampireController = col.GetComponent<PlayerController>();
            // Because of this check, OnPlayerDeath fires only while the character is marked alive.
            // Respawn clears that flag during a death.
            if(vampireController.isAlive)
            {
                Debug.Log("vampireController onplayerdeath invoked in lighthazardbox!");

                vampireController.OnPlayerDeath.Invoke();
            }            
        }
        else if(col.CompareTag("MovingPlatform"))
        {
            isPlateBlockingLight = true;
        }
    }
}
