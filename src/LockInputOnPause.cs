using UnityEngine;

public class LockInputOnPause : MonoBehaviour
{
    [HideInInspector] public bool isPaused;
    [SerializeField] private PlayerController player;
    [SerializeField] private MinionController minion;
    [SerializeField] private CharacterSwap charSwap;
    private bool wasPlayerAlive;
    private bool wasMinionAlive;
    private bool couldSwapCharacters;
    
    public void PauseMenuActivated()
    {
        isPaused = true; 
        // Pausing reuses isAlive to stop input. Unpausing gives back what was on before the pause;
        // what was off stays off until its own death, spawn or animation turns it back on.
        wasPlayerAlive = player.isAlive;
        wasMinionAlive = minion.isAlive;
        couldSwapCharacters = charSwap.canSwapCharacters;
        player.isAlive = false;
        minion.isAlive = false;
        charSwap.canSwapCharacters = false;
    }

    public void PauseMenuDeactivated()
    {
        isPaused = false; 
        player.isAlive |= wasPlayerAlive;
        minion.isAlive |= wasMinionAlive;
        charSwap.canSwapCharacters |= couldSwapCharacters;
    }
}
