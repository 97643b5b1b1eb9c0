/*
 * Plays particle effects three ways. One-shot effects reuse fixed scene systems moved to a
 * position, pool effects instantiate copies into a ring of slots, and custom effects instantiate
 * trap effects into a second ring and hand each copy to its trap. poolCounter and customCounter
 * hold the next slot to write.
 */
using UnityEngine;

public class VFXManager : MonoBehaviour
{
    [Header("Shots VFX.")]
    public ParticleSystem[] oneShotParticleSystems;

    [Header("Pool VFX.")]
    public ParticleSystem[] poolParticleSystems;
    public ParticleSystem[] poolObjects;
    public int poolCounter;

   [Header("Custom VFX.")]
    public ParticleSystem[] customParticleSystems;
    public ParticleSystem[] customObjects;
    public int customCounter;

    public void PlayOneShotVFX(Vector3 position, int id)
    {
        oneShotParticleSystems[id].transform.position = position;
        oneShotParticleSystems[id].Play();
    }

    public void PlayPoolVFX(Vector3 position, int id)
    {
        // The copy still in this slot from a full lap earlier is destroyed before the slot is
        // reused, which caps live pool copies at the array length.
        if (poolObjects[poolCounter] != null) Destroy(poolObjects[poolCounter].gameObject);

        poolObjects[poolCounter] = Instantiate(poolParticleSystems[id]);

        poolObjects[poolCounter].transform.position = position;
        poolObjects[poolCounter].Play();

        CountPool();
    }

    public void CountPool()
    {
        // Advances and wraps: with 3 slots the counter goes 0, 1, 2 and then back to 0 instead of
        // 3.
        if (poolCounter < poolObjects.Length)
        {
            poolCounter++;
        }
        if (poolCounter == poolObjects.Length)
        {
            poolCounter = 0;
        }
    }


    public void PlayCustomSpellSelectVFX(Vector3 position)
    {
        // Entry 1 of customParticleSystems serves directly as the spell-select effect rather than
        // being instantiated.
        customParticleSystems[1].transform.position = position;
        customParticleSystems[1].Play();
    }

    public void StopCustomSpellSelectVFX()
    {
        customParticleSystems[1].Stop();
    }

    public void CreateCustomTrapVFX(CellContentTrap trap, int id)
    {
        customObjects[customCounter] = Instantiate(customParticleSystems[id]);

        customObjects[customCounter].transform.position = trap.transform.position;
        customObjects[customCounter].Play();

        // The trap keeps a reference to its own copy, so the copy stays reachable after this slot
        // is overwritten on a later lap.
        trap.currentParticleSystem = customObjects[customCounter];

        CountCustom();
    }

    public void CountCustom()
    {
        if (customCounter < customObjects.Length)
        {
            customCounter++;
        }
        if (customCounter == customObjects.Length)
        {
            customCounter = 0;
        }
    }

    public void StopAllOneShotVFX()
    {
        for (int i = 0; i < oneShotParticleSystems.Length; i++)
        {
            oneShotParticleSystems[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public void StopCertainOneShotVFX(int id)
    {
        oneShotParticleSystems[id].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
