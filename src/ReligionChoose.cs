/*
 * Clicking sets the player's religion to thisReligionId, then GameManager reinitializes data,
 * updates equipped items and saves, and a sound plays.
 */
using TMPro;
using UnityEngine;

public class ReligionChoose : MonoBehaviour
{
    public int thisReligionId;
    public GameManager gameManager;
    public SoundManager soundManager;

    private void OnMouseUpAsButton()
    {
        gameManager.playerReligionId = thisReligionId;
        gameManager.InitializeData();
        gameManager.UpdateEquippedItems();
        gameManager.SaveData();
        
        soundManager.PlaySFX(0);
    }
}
