/*
 * Each frame, keeps this object horizontally under shadowSource while holding its own height and
 * zero depth.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public GameObject shadowSource;

    void Update()
    {
        UpdateShadowPosition();
    }
  
    public void UpdateShadowPosition()
    {
        transform.position = new Vector3(shadowSource.transform.position.x, transform.position.y, 0f);
    }
}
