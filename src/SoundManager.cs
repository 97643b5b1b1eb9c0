/*
 * Plays one-shot effects by cycling through a pool of audio sources, so back-to-back sounds use
 * different sources when the pool has more than one. At start, it also sets the mixer group
 * volumes from the values GameManager stores.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{

    public GameManager gameManager;
    public AudioMixer masterMixer;

    public AudioClip[] oneShotClipsBase;
    public AudioSource nextOneShotAudioSource;
    public AudioSource[] oneShotAudioSourcePool;
    public int poolCounter;

    private void Start()
    {
        SetSFXVolume(gameManager.volumeEffects);
        SetMusicVolume(gameManager.volumeMusic);
    }

    public void PlaySFX(int number)
    {
        nextOneShotAudioSource.clip = oneShotClipsBase[number];
        nextOneShotAudioSource.Play();
        Count();
    }

    /// <summary>
    /// Uses the same round-robin as the combat text pool. Start never calls AssignNextPoolItem, so
    /// the first PlaySFX uses whichever source was assigned beforehand.
    /// </summary>
    public void Count()
    {
        if (poolCounter < oneShotAudioSourcePool.Length)
        {
            poolCounter ++;
        }

        if (poolCounter == oneShotAudioSourcePool.Length)
        {
            poolCounter = 0;
        }

        AssignNextPoolItem();
    }

    public void AssignNextPoolItem()
    {
        nextOneShotAudioSource = oneShotAudioSourcePool[poolCounter];
    }

    public void SetSFXVolume(float volume)
    {
        // Each mixer parameter gets the slider value minus a fixed offset; a value of 90 sets
        // volSFX to 0 and volAmbience to -15.
        masterMixer.SetFloat("volAmbience", volume - 105f);
        masterMixer.SetFloat("volSFX", volume - 90f);
        masterMixer.SetFloat("volHeartbeat", volume - 90f);
    }
    public void SetMusicVolume(float volume)
    {
        masterMixer.SetFloat("volMusic", volume - 100f);
    }
}
