/*
 * On each left mouse click, moves the assigned particle system to the fixed inspector point
 * (transformX, transformY, 0) and plays it.
 */
using UnityEngine;

public class DebugVFX : MonoBehaviour
{
    public ParticleSystem particleSystemGameObject;
    public float transformX;
    public float transformY;

    // Update is called once per frame
    void Update()
    {
        // Nothing happens while no particle system is assigned.
        if (particleSystemGameObject != null && Input.GetMouseButtonDown(0))
        {
            ShowParticlesEmission(new Vector3(transformX, transformY, 0));
        }
    }

    public void ShowParticlesEmission(Vector3 position)
    {
        particleSystemGameObject.transform.position = position;
        particleSystemGameObject.Play();
    }
}
