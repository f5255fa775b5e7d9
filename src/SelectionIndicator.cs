/*
 * Shows a bobbing marker on whichever character CharacterSwap has chosen. Each frame it compares
 * the chosen character's GameObject with the root of this object's hierarchy. On a match, it shows
 * the sprite and moves it up and down on a sine wave around its starting local position. Otherwise
 * it hides the sprite.
 */
using UnityEngine;

public class SelectionIndicator : MonoBehaviour
{
    public float oscillationHeight = 0.15f;
    public float oscillationFrequency = 1.5f;

    private float elapsedTime = 0.0f;
    private Vector3 originalLocalPosition;
    private Vector3 newLocalPosition;
    private CharacterSwap characterSwap;
    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        originalLocalPosition = transform.localPosition;
        newLocalPosition = originalLocalPosition;

        // This requires a GameManager-tagged object that holds the CharacterSwap.
        characterSwap = GameObject.FindGameObjectWithTag("GameManager").GetComponent<CharacterSwap>();

        spriteRenderer = GetComponent<SpriteRenderer>();        
    }

    // Update is called once per frame
    void Update()
    {
        if (characterSwap.chosenCharacter.gameObject.Equals(transform.root.gameObject))
        {
            spriteRenderer.enabled = true;

            elapsedTime += Time.deltaTime;
            // y = original + height * sin(frequency * t). For example, with 0.15 and 1.5, t ≈
            // 1.047 s gives sin(π/2) = 1, an offset of +0.15, and one full cycle takes 2π / 1.5 ≈
            // 4.19 s. elapsedTime only advances while the character is selected, so the wave
            // resumes where it paused.
            newLocalPosition.y = originalLocalPosition.y + (oscillationHeight * Mathf.Sin(oscillationFrequency * elapsedTime));
            transform.localPosition = newLocalPosition;
        }
        else
        {
            spriteRenderer.enabled = false;
        }
    }
}
