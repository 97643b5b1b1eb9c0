/*
 * Applies the chosen language to LocalizationManager and spreads it to the rest of the UI. At
 * start, the language buttons are highlighted, and then the language saved in gameManager is
 * applied. SetLocalization sets the language and highlights it again. It then copies the language
 * back to gameManager, refreshes the texts in adventures, tasks, inventories and settings, and
 * saves.
 */
using UnityEngine;

namespace Assets.SimpleLocalization
{
    public class LocalizationController : MonoBehaviour
    {
        public SpriteRenderer[] localizationHighlight;
        public string currentLocalization;
        public GameManager gameManager;
        public SettingsPopup settingsPopup;

        /// <summary>
        /// Prime runs before the saved language is assigned, so at start the highlight follows
        /// whatever LocalizationManager.Language held beforehand.
        /// </summary>
        public void Start()
        {
            Prime();

            LocalizationManager.Language = gameManager.localizationLanguage;
            currentLocalization = LocalizationManager.Language;
        }

        /// <summary>
        /// Turns every highlight off, then enables index 0 for English or index 1 for Russian. Any
        /// other language leaves all highlights off. The array therefore needs at least two entries
        /// whenever one of those two languages is active.
        /// </summary>
        public void Prime()
        {
            for (int i = 0; i < localizationHighlight.Length; i++)
            {
                localizationHighlight[i].enabled = false;
            }

            if (LocalizationManager.Language == "English")
            {
                localizationHighlight[0].enabled = true;
            }

            if (LocalizationManager.Language == "Russian")
            {
                localizationHighlight[1].enabled = true;
            }
        }

        /// <summary>
        /// German and Russian map directly, and every other system language falls back to English.
        /// This only sets LocalizationManager.Language; it neither updates the highlights nor
        /// saves.
        /// </summary>
        public void SetLocalizationEqualDeviceLanguage()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.German:
                    LocalizationManager.Language = "German";
                    break;
                case SystemLanguage.Russian:
                    LocalizationManager.Language = "Russian";
                    break;
                default:
                    LocalizationManager.Language = "English";
                    break;
            }
        }

        /// <summary>
        /// Order matters here. The language is set first so every refresh below localizes with it.
        /// SaveData runs last, after gameManager.localizationLanguage already holds the new value.
        /// </summary>
        public void SetLocalization(string localization)
        {
            LocalizationManager.Language = localization;
            currentLocalization = LocalizationManager.Language;
            Prime();

            gameManager.localizationLanguage = LocalizationManager.Language;
            gameManager.UpdateTexts();
            for (int i = 0; i < gameManager.allAdventureStarters.Length; i++)
            {
                gameManager.allAdventureStarters[i].UpdateUITexts();
            }
            gameManager.tasksManager.PrimeTotalProgressBar();
            gameManager.tasksManager.Prime();
            for (int i = 0; i < gameManager.inventories.Count; i++)
            {
                for (int j = 0; j < gameManager.inventories[i].equipmentDisplay.itemDisplays.Count; j++)
                {
                    gameManager.inventories[i].equipmentDisplay.itemDisplays[j].UpdateText();
                }
                for (int j = 0; j < gameManager.inventories[i].inventoryDisplay.itemDisplays.Count; j++)
                {
                    gameManager.inventories[i].inventoryDisplay.itemDisplays[j].UpdateText();
                }
            }
            settingsPopup.LocalizeSettings();
            gameManager.SaveData();
        }
    }
}
