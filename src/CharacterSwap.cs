/*
 * Tracks which character in a list the player controls and moves control between them. Start takes
 * the first listed character by default, finds the PlayerController on the object named
 * "MainCharacter" and calls Swap once, so the selection flags, the ability button and the camera
 * match that first choice. ButtonClickSwap searches forward through the list, wrapping around, for
 * the next character that has a PlayerController or is an allied minion, then calls Swap. Update
 * raises canSwapCharacters when any listed minion is an ally and lowers it on frames where the
 * dash button flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSwap : MonoBehaviour
{
    /// <summary>
    /// Body of the controlled character. Swap stops this body before pointing it at the new
    /// character, so the old character does not keep its velocity.
    /// </summary>
    private Rigidbody2D rb;
    public List<Transform> possibleCharacters;
    public bool chosenCharacterChanged;
    [HideInInspector]
    public Transform chosenCharacter;
    private int chosenCharacterIdx;
    public CameraFollow camFollow;
    [HideInInspector]
    public bool canSwapCharacters;

    private PlayerController playerController;

    private void Start()
    {
        chosenCharacterIdx = 0;

        if(chosenCharacter == null && possibleCharacters.Count >= 1)
        {
            chosenCharacter = possibleCharacters[0];
        }

        if(rb == null && possibleCharacters.Count >= 1)
        {
            rb = possibleCharacters[0].GetComponent<Rigidbody2D>();
        }

        playerController = GameObject.Find("MainCharacter").GetComponent<PlayerController>();

        // This relies on rb being set above, because Swap starts by calling StopMovement on it.
        Swap();
    }

    private void Update()
    {
        MinionController minion = null;
        foreach (Transform character in possibleCharacters)
        {
            minion = character.GetComponent<MinionController>();
            if (minion && minion.isAlly)
            {
                canSwapCharacters = true;
            }
        }
        // This check runs after the loop, so on a frame with the dash flag set it overrides any
        // ally found.
        if (playerController.isBatDashButtonPressed)
        {
            canSwapCharacters = false;
        }
    }

    public void ButtonClickSwap()
    {
        // i runs from 1 to Count - 1, so each other character is tried once, in list order after
        // the current one. For example, with three characters and index 2, the order is 0 then 1.
        // A list of one character does nothing.
        for (int i = 1; i < possibleCharacters.Count; i++)
        {
            int nextCharacterIdx = (chosenCharacterIdx + i) % possibleCharacters.Count;
            Debug.Log(chosenCharacterIdx.ToString() + ", " + nextCharacterIdx.ToString());
            MinionController nextCharacterControllerM = possibleCharacters[nextCharacterIdx].GetComponent<MinionController>();
            PlayerController nextCharacterControllerP = possibleCharacters[nextCharacterIdx].GetComponent<PlayerController>();
            Debug.Log("MinionController nextCharacterIdx: " + nextCharacterControllerM);
            Debug.Log("CharacterController nextCharacterIdx: " + nextCharacterControllerP);
            // The break makes the first match win. A minion that is not an ally is skipped.
            if ((nextCharacterControllerM && nextCharacterControllerM.isAlly) || nextCharacterControllerP)
            {
                chosenCharacterIdx = nextCharacterIdx;
                chosenCharacter = possibleCharacters[chosenCharacterIdx];
                Swap();
                break;
            }
        }
    }

    public void Swap()
    {
        StopMovement();
        rb = chosenCharacter.GetComponent<Rigidbody2D>();
        // Only the chosen character gets isSelected set to true. A PlayerController is tried
        // before a MinionController, so an object that carries both only has the PlayerController
        // flag set.
        for (int i = 0; i < possibleCharacters.Count; i++)
        {
            if (possibleCharacters[i] != chosenCharacter)
            {
                if (possibleCharacters[i].GetComponent<PlayerController>() != null)
                {
                    possibleCharacters[i].GetComponent<PlayerController>().isSelected = false;
                }
                else if (possibleCharacters[i].GetComponent<MinionController>() != null)
                {
                    possibleCharacters[i].GetComponent<MinionController>().isSelected = false;
                }
            }
            else
            {
                if (possibleCharacters[i].GetComponent<PlayerController>() != null)
                {
                    possibleCharacters[i].GetComponent<PlayerController>().isSelected = true;
                }
                else if (possibleCharacters[i].GetComponent<MinionController>() != null)
                {
                    possibleCharacters[i].GetComponent<MinionController>().isSelected = true;
                }
            }
        }

        // This needs a scene object named "Button - Ability" with an Image, and an Image on the
        // chosen character.
        GameObject.Find("Button - Ability").GetComponent<Image>().sprite = chosenCharacter.GetComponent<Image>().sprite;

        Debug.Log("Swap Complete!");
        camFollow.target = chosenCharacter;
    }

    public void StopMovement()
    {
        rb.GetComponent<Animator>().SetBool("isWalking", false);
        rb.velocity = Vector2.zero;
    }
}
