/*
 * Resets saved settings: deletes every PlayerPrefs key, saves the now empty store, moves the three
 * volume sliders to their defaults and reloads the scene with build index 0.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClearPlayerPrefs : MonoBehaviour
{
    [SerializeField]
    private AudioMixer targetMixer;
    [SerializeField]
    private Slider masterSlider;
    [SerializeField]
    private Slider musicSlider;
    [SerializeField]
    private Slider sfxSlider;

    public void ClearPrefs()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        // With no keys left, each GetFloat returns its fallback, so the sliders read 1, 0.75 and
        // 0.75.
        masterSlider.value = PlayerPrefs.GetFloat("MasterVolume", 1f);
        musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0.75f);
        sfxSlider.value = PlayerPrefs.GetFloat("SFXVolume", 0.75f);
        SceneManager.LoadScene(0);
    }
}
