/*
 * Fills the settings popup from GameManager at start: a flag sprite chosen by language name, plus
 * both volume sliders and their localized labels. The Update methods keep each label and the
 * stored volume in step as a slider moves, and ExitGame saves before quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class SettingsPopup : MonoBehaviour
{
    public GameManager gameManager;
    public SoundManager soundManager;
    public Sprite[] languageSprites;
    public Image languageSpriteRenderer;
    public TextMeshProUGUI textMusicVolume;
    public TextMeshProUGUI textEffectsVolume;
    public Slider sliderMusic;
    public Slider sliderEffects;

    private void Start()
    {
        LocalizeSettings();
    }

    public void LocalizeSettings()
    {
        // Only exact string matches are handled, and an unlisted language leaves the sprite
        // unchanged. The languageSprites array must follow this order, with English at 0 through
        // French at 5.
        if (gameManager.localizationLanguage == "English")
        {
            languageSpriteRenderer.sprite = languageSprites[0];
        }
        if (gameManager.localizationLanguage == "Russian")
        {
            languageSpriteRenderer.sprite = languageSprites[1];
        }
        if (gameManager.localizationLanguage == "Chinese")
        {
            languageSpriteRenderer.sprite = languageSprites[2];
        }
        if (gameManager.localizationLanguage == "Spanish")
        {
            languageSpriteRenderer.sprite = languageSprites[3];
        }
        if (gameManager.localizationLanguage == "German")
        {
            languageSpriteRenderer.sprite = languageSprites[4];
        }
        if (gameManager.localizationLanguage == "French")
        {
            languageSpriteRenderer.sprite = languageSprites[5];
        }

        InitiateMusicVolume(gameManager.volumeMusic);
        InitiateEffectsVolume(gameManager.volumeEffects);
 
    }

    /// <summary>
    /// Used for the initial display: it sets the slider and label but does not write the volume
    /// back to GameManager.
    /// </summary>
    public void InitiateMusicVolume(float value) // For ONSTART!
    {
        sliderMusic.value = value;
        textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
    }

    public void InitiateEffectsVolume(float value) // For ONSTART!
    {
        sliderEffects.value = value;
        textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
    }

    /// <summary>
    /// Unlike the Initiate methods, this also stores the value in GameManager, so this is the path
    /// that changes the volume GameManager holds.
    /// </summary>
    public void UpdateMusicVolumeText(float value) // Actual value manipulations!
    {
         textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
         gameManager.volumeMusic = value;
    }

    public void UpdateEffectsVolumeText(float value) // Actual value manipulations!
    {
         textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
         gameManager.volumeEffects = value;
    }

    public void ExitGame()
    {
        // Saves through GameManager before quitting so its data is written out first.
        gameManager.SaveData();
        Application.Quit();
    }

}
