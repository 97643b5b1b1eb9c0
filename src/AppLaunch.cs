/*
 * Turns off vSync at startup, caps handheld devices at 30 frames per second, and shows desktop art
 * elsewhere.
 */
using UnityEngine;

public class AppLaunch : MonoBehaviour
{
    public GameObject artDesktop; //show art on desktop
    private void Awake()
    {
        QualitySettings.vSyncCount = 0;
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            artDesktop.SetActive(true);
        }
    }
}
