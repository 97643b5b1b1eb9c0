/*
 * Gender and race picker. Prime turns off every highlight and lights the one at the player's
 * stored gender and race ids, so those ids must be valid indexes into the arrays. Each choose
 * button stores the id, refreshes the highlights and has GameManager update and save. A gender
 * change also refreshes the skin of every inventory that has an equipped item.
 */
using UnityEngine;

public class LookChoosePopup : MonoBehaviour
{
    public GameManager gameManager;

    public Inventory[] inventories;
    
    public SpriteRenderer[] genderHighligh;
    public SpriteRenderer[] raceHighlight;

    public void Prime()
    {
        for (int i = 0; i < genderHighligh.Length; i++)
        {
            genderHighligh[i].enabled = false;
        }

        for (int i = 0; i < raceHighlight.Length; i++)
        {
            raceHighlight[i].enabled = false;
        }
        
        genderHighligh[gameManager.playerGenderId].enabled = true;
        raceHighlight[gameManager.playerRaceId].enabled = true;
    }
    
    // Button logic.
    public void ChooseGender(int id)
    {
        gameManager.playerGenderId = id;
        Prime();
        gameManager.UpdateGenderAndRace();
        gameManager.SaveData();

        // Update equipped items.
        for (int i = 0; i < inventories.Length; i++)
        {
            if (inventories[i].equippedItem.Count > 0)
            {
                inventories[i].UpdateItemSkin();
            }
        }
    }
    
    // Button logic.
    public void ChooseRace(int id)
    {
        gameManager.playerRaceId = id;
        Prime();
        gameManager.UpdateGenderAndRace();
        gameManager.SaveData();
    }
}
