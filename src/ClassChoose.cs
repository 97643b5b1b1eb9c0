/*
 * A clickable class card. Tapping it stores its class id in the game manager, refreshes texts,
 * saves and plays a sound. Unlock hides the lock and enables the card's collider so it can be
 * tapped.
 */
using UnityEngine;

public class ClassChoose : MonoBehaviour
{
    public int thisClassId;
    public GameObject thisClassLock;
    public GameObject thisClassCard;

    public GameManager gameManager;
    public SoundManager soundManager;

    void OnMouseUpAsButton()
    {
        gameManager.playerClassId = thisClassId;
        gameManager.UpdateTexts();
        gameManager.SaveData();
        soundManager.PlaySFX(0);
    }

    public void Unlock()
    {
        if (thisClassLock != null)
        {
            thisClassLock.SetActive(false);
        }

        if (thisClassCard != null)
        {
            thisClassCard.GetComponent<SpriteRenderer>().color = Color.white;
            thisClassCard.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
   
    

}
