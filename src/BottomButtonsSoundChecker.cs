/*
 * Plays one of two configured sounds based on the referenced popup's open flag at the moment of
 * the call: the open sound when it reads open, otherwise the close sound.
 */
using UnityEngine;

public class BottomButtonsSoundChecker : MonoBehaviour
{
    public SoundManager soundManager;
    public OpenCloseUIPopups bottomButtonReference;
    public int soundNumberOpen;
    public int soundNumberClose;

    public void PlayBottomButtonSound()
    {
        if (bottomButtonReference.isOpen == true)
        {
            soundManager.PlaySFX(soundNumberOpen);
        }
        if (bottomButtonReference.isOpen == false)
        {
            soundManager.PlaySFX(soundNumberClose);
        }
    }
}
