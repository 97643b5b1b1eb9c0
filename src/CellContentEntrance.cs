/*
 * On release, disables its own collider and asks the cells manager for the summary screen.
 */
using UnityEngine;
 
public class CellContentEntrance : MonoBehaviour
{
    public CellsManager cellsManager;
 
    void OnMouseUp()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        cellsManager.ShowSummaryScreen();
    }
}
