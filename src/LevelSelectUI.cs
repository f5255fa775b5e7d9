/*
 * Reads the saved "levelReached" count from PlayerPrefs to decide which level buttons appear, and
 * marks progress with highlight, highlight text and lights images for four levels. Start hides
 * each button whose 1-based position is past that count. Update reads the count again every frame.
 * For values 0 through 4 it sets the matching images, and for 1 through 3 it also shows the button
 * one past the reached level. Any other value leaves everything as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectUI : MonoBehaviour
{
    [SerializeField] GameObject[] levelButtons;

    [SerializeField] Image level1Highlight;
    [SerializeField] Image level1HighlightText;
    [SerializeField] Image level1Lights;
    [SerializeField] Image level2Highlight;
    [SerializeField] Image level2HighlightText;
    [SerializeField] Image level2Lights;
    [SerializeField] Image level3Highlight;
    [SerializeField] Image level3HighlightText;
    [SerializeField] Image level3Lights;
    [SerializeField] Image level4Highlight;
    [SerializeField] Image level4HighlightText;
    [SerializeField] Image level4Lights;

    private void Start()
    {
        // A missing key defaults to 1, so on a first run only the first button stays active.
        int levelReached = PlayerPrefs.GetInt("levelReached", 1);

        for (int i = 0; i < levelButtons.Length; i++)
        {
            // Example: with levelReached 2 and four buttons, i = 0 and 1 give 1 and 2, which are
            // shown, while i = 2 and 3 give 3 and 4, which are hidden.
            if (i + 1 > levelReached)
            {
                levelButtons[i].SetActive(false);
            }
            else
            {
                levelButtons[i].SetActive(true);
            }
        }
    }

    void Update()
    {
        // This read has no default, so a missing key gives 0 here and only level 1's highlight is
        // turned on.
        if(PlayerPrefs.GetInt("levelReached") == 0)
        {
            Debug.Log(1);
            level1Highlight.enabled = true;
            level1HighlightText.enabled = true;

        }
        else if(PlayerPrefs.GetInt("levelReached") == 1)
        {
            // With levelReached 1, Start left only index 0 active, and this also shows index 1.
            // The array needs at least two entries here, three and four in the next branches.
            levelButtons[1].SetActive(true);

            level1Highlight.enabled = false;
            level1HighlightText.enabled = false;
            level1Lights.enabled = true;
            level2Highlight.enabled = true;
            level2HighlightText.enabled = true;

        }
        else if(PlayerPrefs.GetInt("levelReached") == 2)
        {
            levelButtons[2].SetActive(true);

            // Earlier levels' lights are set again each frame, so they are lit even if the lower
            // branches never ran.
            level1Lights.enabled = true;

            level2Highlight.enabled = false;
            level2HighlightText.enabled = false;
            level2Lights.enabled = true;
            level3Highlight.enabled = true;
            level3HighlightText.enabled = true;

        }
        else if(PlayerPrefs.GetInt("levelReached") == 3)
        {
            levelButtons[3].SetActive(true);

            level1Lights.enabled = true;
            level2Lights.enabled = true;

            level3Highlight.enabled = false;
            level3HighlightText.enabled = false;
            level3Lights.enabled = true;
            level4Highlight.enabled = true;
            level4HighlightText.enabled = true;

        }
        else if(PlayerPrefs.GetInt("levelReached") == 4)
        {

            // At 4 no further button is shown and no highlight remains on, so all four levels just
            // show lights.
            level1Lights.enabled = true;
            level2Lights.enabled = true;
            level3Lights.enabled = true;

            level4Highlight.enabled = false;
            level4HighlightText.enabled = false;
            level4Lights.enabled = true;

        }
    }
}
