/*
 * Shows the tutorial tooltip popup once. Prime hides the core UI and the settings button, picks
 * sprites by language and marks the tutorial finished, and CloseTutorialPopup restores the hidden
 * UI.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class TutorialTooltipPopup : MonoBehaviour
{
    public GameManager gameManager;
    public SpriteRenderer tutorialSpriteRenderer1;
    public SpriteRenderer tutorialSpriteRenderer2;
    public Sprite[] tutorialSprites1;
    public Sprite[] tutorialSprites2;

    public void Prime()
    {
        if (!gameManager.isTutorialTooltipsFinished)
        {
            gameManager.UICore.SetActive(false);

            gameObject.SetActive(true);
            gameManager.cellsManager.settingsPopupLite.HideSettingsButton();
            // Index 1 holds the Russian sprites and index 0 serves every other language, so each
            // array needs two entries.
            if (gameManager.localizationLanguage == "Russian")
            {
                tutorialSpriteRenderer1.sprite = tutorialSprites1[1];
                tutorialSpriteRenderer2.sprite = tutorialSprites2[1];
            }
            else
            {
                tutorialSpriteRenderer1.sprite = tutorialSprites1[0];
                tutorialSpriteRenderer2.sprite = tutorialSprites2[0];
            }
            // Setting and saving the flag makes every later Prime call do nothing.
            gameManager.isTutorialTooltipsFinished = true;
            gameManager.SaveData();
        }
    }

    public void CloseTutorialPopup()
    {
        gameObject.SetActive(false);
        gameManager.UICore.SetActive(true);
        gameManager.cellsManager.settingsPopupLite.ShowSettingsButton();
    }
}
