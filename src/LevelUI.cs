/*
 * Loads a scene by build index behind a loading screen whose bar fills with progress, or goes
 * straight to build index 0. LoadScene starts a coroutine that holds activation back until loading
 * reaches 0.9, then releases it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class LevelUI : MonoBehaviour
{
    //Loading screen
    public GameObject loadingScreen;
    public Image LoadingBarFill;

    // Loads Scene parameters 
    public void LoadScene(int sceneID)
    {
        StartCoroutine(LoadSceneAsync(sceneID));
    }

    // Loading Screen Scene Code
    IEnumerator LoadSceneAsync(int sceneID)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneID);
        // While activation is held, Unity stops progress at 0.9 and isDone stays false, so the
        // loop below only ends because of the check at 0.9.
        operation.allowSceneActivation = false;

        // Active loading screen
        loadingScreen.SetActive(true);

        while (!operation.isDone)
        {
            // Visuze loadBar
            float progress = Mathf.Clamp01(operation.progress / .9f);
            // Dividing by 0.9 makes the bar full at the point where loading pauses; a progress of
            // 0.45 gives a fill of 0.5.
            LoadingBarFill.fillAmount = progress;

            if (Mathf.Approximately(operation.progress, .9f))
            {
                operation.allowSceneActivation = true;
            }
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        yield return null;


    }

    // Loads Main Menu
    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(0);
    }
}
