/*
 * Switches off a linked light when a player or minion enters the lever's trigger. On entry it
 * shows the activated sprite, plays the lever sound only on the first entry and deactivates the
 * light object. It then sets isLeverActivated on the Animator of that light's chandelier.
 */
using UnityEngine;

public class Lever : MonoBehaviour
{
    [SerializeField]
    private GameObject lightToDisable;
    [SerializeField]
    private Sprite leverActivated;
    private LightHazardConeWide lightHazardConeWide;
    private bool hasSoundTriggered;

    private void Start()
    {
        // The light's LightHazardConeWide is cached here so the trigger can reach its
        // chandelierForThisLight.
        lightHazardConeWide = lightToDisable.GetComponent<LightHazardConeWide>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<PlayerController>() != null || col.GetComponent<MinionController>() != null)
        {
            GetComponent<SpriteRenderer>().sprite = leverActivated;
            if (!hasSoundTriggered)
            {
                SFXManager.instance.PlayOneShot("lever");
                hasSoundTriggered = true;
            }
            if (lightToDisable != null)
            {
                lightToDisable.SetActive(false);
                lightHazardConeWide.chandelierForThisLight.GetComponent<Animator>().SetBool("isLeverActivated", true);

            }
            else
            {
                Debug.LogWarning("A light to disable has not been specified for " +  gameObject.name);
            }
            
        }
    }
}
