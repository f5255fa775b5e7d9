using UnityEngine;

/// <summary>
/// Scene-wide sound effects: plays a clip once by its name through one AudioSource.
/// </summary>
public class SFXManager : MonoBehaviour
{
    public static SFXManager instance;

    [SerializeField]
    private AudioClip[] clips;

    private AudioSource audioSource;

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayOneShot(string clipName)
    {
        Play(clipName, 1f);
    }

    public void PlayOneShotRandomizedPitch(string clipName)
    {
        Play(clipName, Random.Range(0.8f, 1.2f));
    }

    /// <summary>
    /// Jumps repeat often, so their pitch varies less than other sounds'.
    /// </summary>
    public void PlayOneShotRandomizedPitchJump(string clipName)
    {
        Play(clipName, Random.Range(0.9f, 1.1f));
    }

    private void Play(string clipName, float pitch)
    {
        foreach (AudioClip clip in clips)
        {
            if (clip.name == clipName)
            {
                audioSource.pitch = pitch;
                audioSource.PlayOneShot(clip);
                return;
            }
        }
        Debug.LogWarning("No sound effect named " + clipName);
    }
}
