/*
 * Shows a one-time popup introducing new content for each of four quest slots once that slot's
 * quest status passes 1. Each shown popup is recorded in GameManager.newContentPopupShown and
 * saved straight away, so it does not reappear after a restart. Prime fills the card sprites and
 * localized description from arrays indexed by the same slot id.
 */
using UnityEngine;
using Assets.SimpleLocalization;
using TMPro;       

public class TutorialNewContentPopup : MonoBehaviour
{
    public GameManager gameManager;
    public SpriteRenderer spriteRendererCardClass;
    public SpriteRenderer spriteRendererCardTerritory;
    public TextMeshProUGUI textClassDescription;
    public Sprite[] spritesCardClass;
    public Sprite[] spritesCardShirts;
    public string[] textsClassDescriptionLocalizationKey;
    
    public void ShowNewContentPopup()
    {
        // Checks run in order 0 to 3 and are independent. If several slots qualify in one call,
        // each one opens and primes the popup, leaving the content of the highest id on screen.
        if (gameManager.questStatus[0] > 1 && gameManager.newContentPopupShown[0] == 0)
        {
            OpenPopup();
            Prime(0);
            gameManager.newContentPopupShown[0] = 1;
            gameManager.SaveData();
        }

        if (gameManager.questStatus[1] > 1 && gameManager.newContentPopupShown[1] == 0)
        {
            OpenPopup();
            Prime(1);
            gameManager.newContentPopupShown[1] = 1;
            gameManager.SaveData();
        }

        if (gameManager.questStatus[2] > 1 && gameManager.newContentPopupShown[2] == 0)
        {
            OpenPopup();
            Prime(2);
            gameManager.newContentPopupShown[2] = 1;
            gameManager.SaveData();
        }

        if (gameManager.questStatus[3] > 1 && gameManager.newContentPopupShown[3] == 0)
        {
            OpenPopup();
            Prime(3);
            gameManager.newContentPopupShown[3] = 1;
            gameManager.SaveData();
        }

    }

    public void OpenPopup()
    {
        GetComponent<OpenCloseUIPopups>().OpenCloseUIPopup();
    }

    public void Prime(int id)
    {
        spriteRendererCardClass.sprite = spritesCardClass[id];
        spriteRendererCardTerritory.sprite = spritesCardShirts[id];
        textClassDescription.text = LocalizationManager.Localize(textsClassDescriptionLocalizationKey[id]);
    }
}
