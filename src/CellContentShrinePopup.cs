/*
 * Shared shrine popup: AcceptCellContentShrine stores the shrine primed last, and the Close and
 * Pray buttons forward to it. Pray also plays a one-shot effect at (0, 9, 0).
 */
using UnityEngine;

public class CellContentShrinePopup : MonoBehaviour
{
    public VFXManager vfxManager;
    public Sprite[] rewardIconsSprites;
    public Sprite[] penaltyIconsSprites;
    public CellContentShrine lastCellContentShrine;

    public void AcceptCellContentShrine(CellContentShrine lastShrine)
    {
        this.lastCellContentShrine = lastShrine;
    }

    public void CloseShrinePopup()
    {
        lastCellContentShrine.CloseShrinePopup();
    }

    public void Pray()
    {
        lastCellContentShrine.Pray();
        vfxManager.PlayOneShotVFX(new Vector3(0, 9, 0), 11);
    }
}
