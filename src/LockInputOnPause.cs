using UnityEngine;

public class LockInputOnPause : MonoBehaviour
{
    [HideInInspector] public bool isPaused;
    [SerializeField] private PlayerController player;
    [SerializeField] private MinionController minion;
    [SerializeField] private CharacterSwap charSwap;
    
    public void PauseMenuActivated()
    {
        isPaused = true; 
        // Pausing reuses isAlive to stop input. Unpausing sets it to true whatever it was before
        // the pause.
        player.isAlive = false;
        minion.isAlive = false;
        charSwap.canSwapCharacters = false;
    }

    public void PauseMenuDeactivated()
    {
        isPaused = false; 
        player.isAlive = true;
        minion.isAlive = true;
        charSwap.canSwapCharacters = true;
    }
}
