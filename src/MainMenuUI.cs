/*
 * Runs the main menu. Start reads saved progress flags from PlayerPrefs to pick which start button
 * shows, or to open the level select screen instead of the menu. It also starts coroutines that
 * unlock the buttons after short delays. LoadScene loads a scene asynchronously behind the loading
 * screen and fills the bar from the load progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour
{
    public GameObject         loadingScreen;
    public Image              LoadingBarFill;
    public GameObject         menuScreen;
    public GameObject         levelSelectScreen;
    [SerializeField] Button   firstTimeStartButton;
    [SerializeField] Button   startButton;
    [SerializeField] Button   exitButton;
    [SerializeField] Button[] levelButtons;

    public void LoadScene(int sceneID)
    {
        StartCoroutine(LoadSceneAsync(sceneID));
    }

    void Start()
    {
        // Started by name, these run alongside the checks below: the start and exit buttons unlock
        // after a quarter second, the level buttons after one second.
        StartCoroutine("DelayStartAndExitInputs");
        StartCoroutine("DelayLevelButtonInputs");

        // Missing keys read as 0, so a fresh install takes this first branch. The branches are
        // tested in order and only the first match applies.
        if(PlayerPrefs.GetInt("hasIntroAlreadyBeenPlayed") != 2)
        {
            firstTimeStartButton.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);
        }
        else if(PlayerPrefs.GetInt("levelReached")            == 0 
             && PlayerPrefs.GetInt("hasFinishedGame")         == 0 
             && PlayerPrefs.GetInt("hasLevelTransitioned")    == 0 
             && PlayerPrefs.GetInt("hasIntroAlreadyBeenPlayed") == 2 
                 )
        {
            firstTimeStartButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(true);
        }
        else if(PlayerPrefs.GetInt("levelReached")         == 1 
             && PlayerPrefs.GetInt("hasLevelTransitioned") == 1)
        {
            menuScreen.SetActive(false);
            levelSelectScreen.SetActive(true);           
            // Clearing the flag opens level select directly only on the first menu load after a
            // level transition.
            PlayerPrefs.SetInt("hasLevelTransitioned", 0);
        }
        else if(PlayerPrefs.GetInt("levelReached")         == 2 
             && PlayerPrefs.GetInt("hasLevelTransitioned") == 1)
        {
            menuScreen.SetActive(false);
            levelSelectScreen.SetActive(true);
            PlayerPrefs.SetInt("hasLevelTransitioned", 0);
        }
        else if(PlayerPrefs.GetInt("levelReached")         == 3 
             && PlayerPrefs.GetInt("hasLevelTransitioned") == 1)
        {
            menuScreen.SetActive(false);
            levelSelectScreen.SetActive(true);
            PlayerPrefs.SetInt("hasLevelTransitioned", 0);
        }
        else if(PlayerPrefs.GetInt("levelReached")    == 4
             && PlayerPrefs.GetInt("hasFinishedGame") == 1)
        {
            menuScreen.SetActive(false);
            levelSelectScreen.SetActive(true);
        }
        else if(PlayerPrefs.GetInt("levelReached") == 4)
        {
            menuScreen.SetActive(true);
            levelSelectScreen.SetActive(false);
            PlayerPrefs.SetInt("hasFinishedGame", 1); 
        }
    }

    IEnumerator LoadSceneAsync(int sceneID)
    {
        AsyncOperation operation       = SceneManager.LoadSceneAsync(sceneID);
            // While activation is held, Unity caps the reported progress at 0.9.
            operation.allowSceneActivation = false;
        loadingScreen.SetActive(true);

        while(!operation.isDone) 
        {
            // Maps 0–0.9 onto a full bar, e.g. progress 0.45 gives a fill of 0.5.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            LoadingBarFill.fillAmount = progress;
            
            // At 0.9 loading is complete, so activation is released and isDone can become true.
            if (Mathf.Approximately(operation.progress, 0.9f))
            {
                operation.allowSceneActivation = true;
            }
            yield return null;
        }

           yield return new WaitForEndOfFrame();
        yield return null;
    }

    IEnumerator DelayStartAndExitInputs()
    {
        startButton.interactable = false;
        exitButton.interactable  = false;

        yield return new WaitForSeconds(0.25f);

        startButton.interactable = true;
        exitButton.interactable  = true;
    }

    IEnumerator DelayLevelButtonInputs()
    {
        for(int x = 0; x < levelButtons.Length; x ++)
        {
            levelButtons[x].interactable = false;
        }

        yield return new WaitForSeconds(1f);

        for(int x = 0; x < levelButtons.Length; x ++)
        {
            levelButtons[x].interactable = true;
        }
    }

    public void ExitButtonPressed()
    {
        Application.Quit();
    }
}
