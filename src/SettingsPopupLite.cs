/*
 * Drives the settings popup. On Start it copies the saved music and effects volumes from
 * GameManager into the sliders and their localized labels, and the Update methods write slider
 * changes back into GameManager. ExitGame saves through GameManager before quitting, and the Show
 * and Hide methods toggle a separate settings button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization; 

public class SettingsPopupLite : MonoBehaviour
{
    public GameManager gameManager;
    public SoundManager soundManager;

    public TextMeshProUGUI textMusicVolume;
    public TextMeshProUGUI textEffectsVolume;

    public Slider sliderMusic;
    public Slider sliderEffects;

    public GameObject settingsLiteButton;


    private void Start()
    {
        LocalizeSettings();
    }

    public void LocalizeSettings()
    {
        InitiateMusicVolume(gameManager.volumeMusic);
        InitiateEffectsVolume(gameManager.volumeEffects);
    }

    /// <summary>
    /// The Initiate methods only load values into the UI and leave GameManager untouched, unlike
    /// the Update pair below.
    /// </summary>
    public void InitiateMusicVolume(float value)
    {
        sliderMusic.value = value;
        textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
    }

    public void InitiateEffectsVolume(float value)
    {
        sliderEffects.value = value;
        textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
    }

    public void UpdateMusicVolumeText(float value)
    {
        textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
        gameManager.volumeMusic = value;
    }

    public void UpdateEffectsVolumeText(float value)
    {
        textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
        gameManager.volumeEffects = value;
    }

    public void ExitGame()
    {
        // Saving first keeps the latest volumes, which the Update methods store only in
        // GameManager.
        gameManager.SaveData();
        Application.Quit();
    }

    public void HideSettingsButton()
    {
        settingsLiteButton.SetActive(false);
    }

    public void ShowSettingsButton()
    {
        settingsLiteButton.SetActive(true);
    }
}
