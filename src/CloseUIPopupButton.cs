/*
 * Closes the referenced popup on mouse release or by direct call, by flipping its open flag and
 * then running its close step.
 */
using UnityEngine;

public class CloseUIPopupButton : MonoBehaviour
{
    public OpenCloseUIPopups thisPopup;

    private void OnMouseUp()
    {
        thisPopup.ChangeState();
        thisPopup.Close();
    }

    public void ClosePopup()
    {
        thisPopup.ChangeState();
        thisPopup.Close();
    }
}
