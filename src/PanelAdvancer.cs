/*
 * Steps an intro through three images, one per button press, and then swaps to the level-select
 * panel. When the component is disabled, it records the intro as played and swaps which button is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAdvancer : MonoBehaviour
{
    [SerializeField] private Image image1;
    [SerializeField] private Image image2;
    [SerializeField] private Image image3;
    [SerializeField] private Button bt;
    [SerializeField] private Button bt2;
    [SerializeField] private GameObject parentPanel;
    [SerializeField] private GameObject levelSelectPanel;
    /// <summary>
    /// Starts at 1 because OnEnable already shows image1, so the first press reaches 2 and shows
    /// image2.
    /// </summary>
    private int counter = 1;
    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.GetInt("hasIntroAlreadyBeenPlayed", 1);
    }
    void OnEnable()
    {
        image1.gameObject.SetActive(true);
    }

    public void OnButtonPushed()
    {
        Debug.Log(1); 
        counter++;
        if (counter == 2)
        {
            image2.gameObject.SetActive(true);
        }
        else if (counter == 3)
        {
            image3.gameObject.SetActive(true);
        }
        else if (counter >= 4)
        {
            // Reached on the third press, when the counter goes from 3 to 4.
            levelSelectPanel.SetActive(true);
            parentPanel.SetActive(false);
        }
    }
    private void OnDisable()
    {
        PlayerPrefs.SetInt("hasIntroAlreadyBeenPlayed", 2);
        bt.gameObject.SetActive(false);
        bt2.gameObject.SetActive(true);
    }

}
