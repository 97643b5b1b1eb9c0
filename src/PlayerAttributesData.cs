/*
 * Groups player progress, settings, pending-adventure state, records and currency into one
 * [Serializable] class of public fields, the form Unity's serializer writes as a flat record; it
 * has no methods or logic of its own.
 */
using System;
using UnityEngine;

[Serializable]
class PlayerAttributesData 
{
    /// <summary>
    /// No field has an initializer, so a new instance starts with zeros, false, and null strings
    /// and arrays.
    /// </summary>
    public int attributeStrengthSaveData;
    public int attributeAgilitySaveData;
    public int attributeIntellectSaveData;
    public int attributePointsSaveData;
    public int playerLVLSaveData;
    public int playerEXPSaveData;
    public string playerNameSaveData;
    public int playerReligionIdSaveData;
    public int playerClassIdSaveData;
    public int playerGenderIdSaveData;
    public int playerRaceIdSaveData;
    // game dialog tooltips booleans
    public bool isTutorialFinishedSaveData;
    public bool isTutorialTooltipFinishedSaveData;
    public bool isEventTooltipOpenSaveData;
    public bool isSpellTooltipOpenSaveData;
    public bool isSummaryTooltipOpenSaveData;
    public bool isInventoryTooltipOpenSaveData;
    // Localization language selected
    public string localizationLanguageSaveData;
    public float volumeMusicSaveData;
    public float volumeEffectsSaveData;

    // adventure pending save data
    public bool isAdventurePendingSaveData;
    /// <summary>
    /// The adventurePending fields hold one snapshot as separate scalars; skills and cooldowns use
    /// numbered fields for slots 1 to 3, so another slot needs new fields.
    /// </summary>
    public int adventurePendingTierSaveData;
    public int adventurePendingFloorSaveData;
    public int adventurePendingHealthCurrentSaveData;
    public int adventurePendingManaCurrentSaveData;
    public int adventurePendingSkill1ReferenceIDSaveData;
    public int adventurePendingSkill2ReferenceIDSaveData;
    public int adventurePendingSkill3ReferenceIDSaveData;
    public int adventurePendingKillsSaveData;
    public int adventurePendingExperienceSaveData;
    public int adventurePendingGoldSaveData;
    public int adventurePendingGemsSaveData;
    public int adventurePendingArmorSaveData;
    public int adventurePendingSkill1CDSaveData;
    public int adventurePendingSkill2CDSaveData;
    public int adventurePendingSkill3CDSaveData;
    public int adventurePendingHeroPowerCDSaveData;


    // levels and records data for tiers and floors
    public int[] tierFloorMaxSaveData;
    /// <summary>
    /// Array lengths are not fixed here; whoever fills these arrays decides their size and what
    /// each index means.
    /// </summary>
    public int[] scoreFloorMaxSaveData;

    public int[] questCompletedSaveData;

    // new content popup that is shown the first time you reach new content
    public int[] newContentPopupShownSaveData;

    public int[] adventureRunsCounterSaveData;

    // table of content - journal data
    public int journalPageSaveData;

    // endless mode data
    public int endlessFloorMaxSaveData;
    public int endlessScoreMaxSaveData;

    // runs data
    public int endlessRunsCountSaveData;


    // shops data
    public int coinsSaveData;
    public int gemsSaveData;
}
