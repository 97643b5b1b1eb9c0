/*
 * Holds the player's persistent profile: attributes, level and experience, currencies, quest and
 * record progress, settings, and a snapshot of an unfinished adventure, all written to and read
 * from one binary save file. At Awake it loads the save, applies fixed base stats plus quest
 * artifact bonuses, and sets up localization and camera framing. At Start it derives final stats
 * from attributes and equipped items, refreshes labels and buttons, and resumes a pending
 * adventure. Most mutating methods follow one pattern: change a field, call SaveData, then
 * UpdateTexts or UpdateAdventureStarters so the screen matches. UpdateTexts divides by
 * currentEXPMilestone, so DefineCurrentEXPMilestone must have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Assets.SimpleLocalization;

/// <summary>
/// A scene component that other scripts call into. Many public methods end in SaveData, which
/// rewrites the whole save file on each call.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Fields under this header are copied one by one into PlayerAttributesData by SaveData and
	/// back by LoadData. A field added here needs a line in both methods, or it will not persist.
	/// </summary>
	[Header("This data is saved in .save file.")]
	public int attributeStrength;
	public int attributeAgility;
	public int attributeIntellect;
	/// <summary>
	/// Unspent points. LevelUp grants one per level and ResetSkillPoints sets this to playerLVL -
	/// 1, so a level 6 hero with nothing spent holds 5.
	/// </summary>
	public int attributePoints;
	/// <summary>
	/// Zero marks a profile that was never set up, and InitializeData then builds a new one at
	/// level 1. Levels index playerEXPMilestones at playerLVL - 1.
	/// </summary>
	public int playerLVL;
	/// <summary>
	/// Experience toward the next level only. LevelUp subtracts the milestone it passed, so this is
	/// not a lifetime total.
	/// </summary>
	public int playerEXP;
	public string playerName;
	/// <summary>
	/// UpdateTexts shows ids 0 to 5. Id 0 also raises playerLuckBase to 5 in InitializeData.
	/// </summary>
	public int playerReligionId;
	public int playerClassId;
	/// <summary>
	/// The two handled values, 0 and 1, pick the male or female sprite arrays, the shadow and the
	/// underwear rule.
	/// </summary>
	public int playerGenderId;
	/// <summary>
	/// Index into the race-ordered sprite and eye animator arrays. UpdateTexts and UpdateUnderwear
	/// handle ids 0 to 2.
	/// </summary>
	public int playerRaceId;
	/// <summary>
	/// Element i is the starter for tier i + 1 and receives tierFloorMax[i], scoreFloorMax[i],
	/// adventureRunsCounter[i] and the state from questStatus[i].
	/// </summary>
	public AdventureStarter[] allAdventureStarters;
	public int journalPage;
	public int endlessFloorMax;
	public int endlessScoreMax;
	public int endlessRunsCount;
	public bool isTutorialFinished;
	public bool isTutorialTooltipsFinished;
	public bool isEventTooltipOpen;
	public bool isSpellTooltipOpen;
	public bool isSummaryTooltipOpen;
	public bool isInventoryTooltipOpen;
	public string localizationLanguage;
	public float volumeMusic;
	public float volumeEffects;

	/// <summary>
	/// Snapshot of a run in progress. UpdateAdventurePendingStatus writes it, and
	/// StartPendingAdventure replays it on the next launch when isAdventurePending is true.
	/// </summary>
	[Header("Pending adventure data saved in .save file")]
	public bool isAdventurePending;
	/// <summary>
	/// Stored zero-based (tier - 1), so it indexes allAdventureStarters directly.
	/// </summary>
	public int adventurePendingTier;
	public int adventurePendingFloor;
	public int adventurePendingHealthCurrent;
	public int adventurePendingManaCurrent;
	/// <summary>
	/// Skill reference ids are one-based positions in allSkillsDatabase.allSkills. A value of 0
	/// means the slot was empty, and the slot is left alone on resume.
	/// </summary>
	public int adventurePendingSkill1ReferenceID;
	public int adventurePendingSkill2ReferenceID;
	public int adventurePendingSkill3ReferenceID;
	public int adventurePendingKills;
	public int adventurePendingExperience;
	public int adventurePendingGold;
	public int adventurePendingGems;
	public int adventurePendingArmor;
	/// <summary>
	/// Remaining cooldowns at save time. A value of 0 or less is not restored.
	/// </summary>
	public int adventurePendingSkill1CD;
	public int adventurePendingSkill2CD;
	public int adventurePendingSkill3CD;
	public int adventurePendingHeroPowerCD;

	[Header("Data about wealth saved in .save file")]
	public int coins;
	public int gems;

	/// <summary>
	/// InitializeData rebuilds these on every launch and they are never saved. Each final stat is
	/// Base plus attribute times Delta plus equipment.
	/// </summary>
	[Header("Main static data, initialized from code.")]
	public int playerHPBase;
	public int playerHPDelta;
	public int playerHPRecoveryBase;
	public int playerHPRecoveryDelta;
	public float playerEvasionBase;
	public float playerEvasionDelta;
	public int playerATKBase;
	public int playerATKDelta;
	public float playerCriticalChanceBase;
	public float playerCriticalChanceDelta;
	public float playerCriticalDamageBase;
	public float playerCriticalDamageDelta;
	public int playerManaBase;
	public int playerManaDelta;
	public float playerSpellpowerBase;
	public float playerSpellpowerDelta;
	public int playerLuckBase;
	public int playerLuckDelta;
	/// <summary>
	/// Artifact bonuses are not assigned in this class. InitializeData adds each one to its
	/// matching Base value only when that tier's quest status is 3.
	/// </summary>
	public int playerHPArtifactBonus;
	public int playerHPRecoveryArtifactBonus;
	public int playerATKArtifactBonus;
	public float playerCriticalChanceArtifactBonus;
	public int playerManaArtifactBonus;
	public float playerSpellpowerArtifactBonus;

	[Header("References to race sprites: set up in inspector.")]
	public Sprite[] playerMaleSpriteReferences;
	public Sprite[] playerFemaleSpriteReferences;
	public SpriteRenderer playerBodySpriteRenderer;
	/// <summary>
	/// Indexed by race id. Used only for the female body when inventories[1] has nothing equipped.
	/// </summary>
	public Sprite[] underwearSprites;
	public SpriteRenderer underwearSpriteRenderer;
	/// <summary>
	/// Element 0 is shown for gender 0 and element 1 for gender 1, and the other one is hidden.
	/// </summary>
	public GameObject[] playerShadowSprites;

	[Header("References to eyes animation: set up in inspector.")]
	public Animator eyesAnimator;
	/// <summary>
	/// Race-indexed like the body sprites; UpdateGenderAndRace picks the array by gender.
	/// </summary>
	public RuntimeAnimatorController[] eyesMaleAnimatorReferences;
	public RuntimeAnimatorController[] eyesFemaleAnimatorReferences;

	[Header("Reference to tasks manager: set up in inspector.")]
	public TasksManager tasksManager;

	[Header("Reference to classes.")]
	public ClassChoose[] classCards;

	[Header("Reference to vignette.")]
	public SpriteRenderer vignetteSpriteRenderer;

	/// <summary>
	/// UpdateEquippedItems derives these, and they are not saved, so they are recomputed at every
	/// launch.
	/// </summary>
	[Header("Final player stats calculated from code.")]
	public int playerHP;
	public int playerHPRecovery;
	public float playerEvasion;
	public int playerATKMin;
	public int playerATKMax;
	public float playerCriticalChance;
	public float playerCriticalDamage;
	public int playerMana;
	public float playerSpellpower;
	public int playerLuck;

	/// <summary>
	/// EXP needed to leave the current level, set by DefineCurrentEXPMilestone. UpdateTexts divides
	/// by it.
	/// </summary>
	public int currentEXPMilestone;

	[Header("Main references: set up in inspector.")]
	public ChestsManager chestsManager;
	public CellsManager cellsManager;
	public SoundManager soundManager;
	public LocalizationController localizationManager;
	public InventoryItemSkillDatabase allSkillsDatabase;

	/// <summary>
	/// Totals of the first equipped item of every inventory. They are reset to zero before each
	/// summation.
	/// </summary>
	[Header("Stats given by equipment, generated.")]
	public int equipmentHP;
	public int equipmentHPRecovery;
	public float equipmentEvasion;
	public int equipmentATKMin;
	public int equipmentATKMax;
	public float equipmentCriticalChance;
	public float equipmentCriticalDamage;
	public int equipmentManaBonus;
	public float equipmentSpellpowerBonus;
	public int equipmentLuckBonus;

	[Header("UI references: set up in inspector.")]
	public GameObject Metagame;
	public GameObject Adventure;
	public TextMeshProUGUI textPlayerAttack;
	public TextMeshProUGUI textPlayerHealth;
	public TextMeshProUGUI textPlayerMana;
	public TextMeshProUGUI textPlayerLevel;
	public TextMeshProUGUI textPlayerExperience;
	public TextMeshProUGUI textPlayerGold;
	public TextMeshProUGUI textPlayerGems;
	public UnityEngine.UI.Slider healthBarSlider;
	public UnityEngine.UI.Slider manaBarSlider;
	public UnityEngine.UI.Slider experienceBarSlider;
	public UnityEngine.UI.Button buttonStrength;
	public UnityEngine.UI.Button buttonAgility;
	public UnityEngine.UI.Button buttonIntellect;
	public TextMeshProUGUI textStrengthDeltas;
	public TextMeshProUGUI textAgilityDeltas;
	public TextMeshProUGUI textIntellectDeltas;
	public UnityEngine.UI.Slider sliderExperienceProgress;
	public TextMeshProUGUI textExperienceProgress;
	public TextMeshProUGUI textLevelAndAttributePoints;
	public TextMeshProUGUI textStatStrength;
	public TextMeshProUGUI textStatAgility;
	public TextMeshProUGUI textStatIntellect;
	public TextMeshProUGUI textStatHealth;
	public TextMeshProUGUI textStatRecovery;
	public TextMeshProUGUI textStatEvasion;
	public TextMeshProUGUI textStatAttack;
	public TextMeshProUGUI textStatCriticalChance;
	public TextMeshProUGUI textStatCriticalDamage;
	public TextMeshProUGUI textStatMana;
	public TextMeshProUGUI textStatSpellpower;
	public TextMeshProUGUI textStatLuck;
	public UnityEngine.UI.Button buttonResetSkills;
	public TextMeshProUGUI textButtonResetSkills;
	public TextMeshProUGUI textPriceResetSkills;
	public UnityEngine.UI.Button buttonChangeReligion;
	public TextMeshProUGUI textButtonChangeReligion;
	public TextMeshProUGUI textPriceChangeReligion;
	public UnityEngine.UI.Button buttonChangeAppearance;
	public TextMeshProUGUI textButtonChangeAppearance;
	public TextMeshProUGUI textPriceChangeAppearance;
	public TextMeshProUGUI textCurrentReligion;
	public TextMeshProUGUI textCurrentGenderRace;
	public TextMeshProUGUI textCurrentClass;
	/// <summary>
	/// InitiateFTUE hides these three areas while the tutorial is unfinished.
	/// </summary>
	public GameObject UICore;
	public GameObject UIChests;
	public GameObject UIBottomBar;
	public LookChoosePopup UICharacterLookPopupScript;
	public OpenCloseUIPopups UILocalizationPopup;
	public GameObject UICharacterLookPopupAccept;
	/// <summary>
	/// Each popup has a regular and a tutorial accept button. InitiateFTUE and FinishFTUE keep
	/// exactly one of each pair active.
	/// </summary>
	public GameObject UICharacterLookPopupAcceptFTUE;
	public GameObject UICharacterReligionPopupAccept;
	public GameObject UICharacterReligionPopupAcceptFTUE;
	public GameObject UILocalizationPopupAccept;
	public GameObject UILocalizationPopupAcceptFTUE;
	public GameObject UICharacterClassPopupAccept;
	public GameObject UICharacterClassPopupAcceptFTUE;
	public GameObject notifyCharacterSkillPoints;
	public OpenClosePages journalNavigationScript;
	public Camera mainCamera;
	//Inventory tooltip
	public GameObject inventoryTooltip;
	public GameObject inventoryTooltipHighlight;
	public TextMeshProUGUI textTootlipHealth;
	public TextMeshProUGUI textTootlipRecovery;
	public TextMeshProUGUI textTootlipEvasion;
	public TextMeshProUGUI textTootlipAttack;
	public TextMeshProUGUI textTootlipCriticalChance;
	public TextMeshProUGUI textTootlipCriticalDamage;
	public TextMeshProUGUI textTootlipMana;
	public TextMeshProUGUI textTootlipSpellpower;
	public TextMeshProUGUI textTootlipLuck;

	/// <summary>
	/// Per-tier bests indexed by tier - 1. LoadData replaces these arrays with the saved ones, so
	/// their length then follows the save file.
	/// </summary>
	public int[] tierFloorMax = new int[5];
	public int[] scoreFloorMax = new int[5];
	public int[] questStatus = new int[5] {1, 0, 0, 0, 0}; // [i]: 0 - locked; 1 - main quest started; 2 -main quest complete; 3 - optional quest complete
	/// <summary>
	/// This class only saves and loads this array; nothing here reads or writes its entries.
	/// </summary>
	public int[] newContentPopupShown = new int[4];
	public int[] adventureRunsCounter = new int[5];

	// EXP Data

	public int[] playerEXPMilestones = new int[21] {100, 250, 500, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 12500, 15000, 17500, 20000, 25000, 50000};

	/// <summary>
	/// Each Inventory contributes equippedItem[0] when its list is not empty. UpdateUnderwear reads
	/// element 1, so the list needs at least two entries.
	/// </summary>
	public List<Inventory> inventories = new List<Inventory>();

	/// <summary>
	/// The order matters. The save is loaded before InitializeData checks playerLVL and
	/// questStatus. tasksManager has its data before InitializeData increments task progress. The
	/// localization table is read before a language is set.
	/// </summary>
	private void Awake()
	{
		LoadData();
		tasksManager.LoadData();
		InitializeData();
		LocalizationManager.Read("Localization");
		localizationManager.SetLocalization(localizationLanguage);
		// AdjustVignette reads Camera.main's size, so it follows AdjustCamera, which may have
		// enlarged mainCamera when that is the main camera.
		AdjustCamera();
		AdjustVignette();
	}

	// Start is called before the first frame update
	void Start()
    {
		// This runs first because UpdateEquippedItems ends in UpdateTexts, which divides EXP by
		// the milestone.
		DefineCurrentEXPMilestone();
		UpdateEquippedItems();
		UpdateAdventureStarters();
		UpdateTexts();
		UpdateGenderAndRace();
		InitiateFTUE();
		UpdateNotifyCharacterSkillPoints();
		ShowInventoryTooltip();
		UnlockClasses();
		// This runs last, so a resumed run sees final stats, UI and classes already set. It caps
		// restored health at the playerHP computed above.
		StartPendingAdventure();
    }

	/// <summary>
	/// Every Base value is reassigned before any bonus is added. Calling this again, as
	/// UpdateOptionalQuestsStatus does, therefore applies each artifact bonus once instead of
	/// stacking it.
	/// </summary>
	public void InitializeData()
	{
		playerHPBase = 20;
		playerHPDelta = 5;
		playerHPRecoveryBase = 0;
		playerHPRecoveryDelta = 1;
		playerEvasionBase = 2;
		playerEvasionDelta = 0.5f;
		playerATKBase = 4;
		playerATKDelta = 1;
		playerCriticalChanceBase = 4;
		playerCriticalChanceDelta = 1;
		playerCriticalDamageBase = 100;
		playerCriticalDamageDelta = 5;
		playerManaBase = 4;
		playerManaDelta = 1;
		playerSpellpowerBase = 100;
		playerSpellpowerDelta = 10;
		playerLuckBase = 0;
		playerLuckDelta = 1;


		// This check comes before the new-profile block below, which resets the id to 0 only after
		// luck has been decided.
		if (playerReligionId == 0)
		{
			playerLuckBase = 5;
		}
		// Status 3 means the tier's optional quest is complete. These task increments run on every
		// call to this method: at each launch and again after each optional quest.
		if (questStatus[0] == 3)
		{
			playerHPRecoveryBase = playerHPRecoveryBase + playerHPRecoveryArtifactBonus;
			tasksManager.IncrementTaskProgress(45);
		}
		if (questStatus[1] == 3)
		{
			playerManaBase = playerManaBase + playerManaArtifactBonus;
			tasksManager.IncrementTaskProgress(46);
		}
		if (questStatus[2] == 3)
		{
			playerHPBase = playerHPBase + playerHPArtifactBonus;
			tasksManager.IncrementTaskProgress(47);
		}
		if (questStatus[3] == 3)
		{
			playerATKBase = playerATKBase + playerATKArtifactBonus;
			playerCriticalChanceBase = playerCriticalChanceBase + playerCriticalChanceArtifactBonus;
			tasksManager.IncrementTaskProgress(48);
		}
		if (questStatus[4] == 3)
		{
			playerSpellpowerBase = playerSpellpowerBase + playerSpellpowerArtifactBonus;
			tasksManager.IncrementTaskProgress(49);
		}

		// Builds a fresh profile: starting values, cleared per-tier records, and the tutorial and
		// four tooltips set to show. questStatus, newContentPopupShown and localizationLanguage
		// are left as they are.
		if (playerLVL == 0)
		{
			playerName = "YOU";
			playerReligionId = 0;
			playerClassId = 0;
			playerGenderId = 0;
			playerRaceId = 0;
			playerLVL = 1;
			attributePoints = 0;
			attributeStrength = 1;
			attributeAgility = 1;
			attributeIntellect = 1;
			gems = 0;
			coins = 0;
			volumeMusic = 80;
			volumeEffects = 80;

			// tierFloorMax's length bounds the loop, so scoreFloorMax and adventureRunsCounter
			// must be at least as long.
			for (int j = 0; j < tierFloorMax.Length; j++)
			{
				tierFloorMax[j] = 0;
				scoreFloorMax[j] = 0;
				adventureRunsCounter[j] = 0;
			}

			endlessFloorMax = 0;
			endlessRunsCount = 0;
			endlessScoreMax = 0;
			journalPage = 0;

			isTutorialFinished = false;
			isEventTooltipOpen = true;
			isSpellTooltipOpen = true;
			isSummaryTooltipOpen = true;
			isInventoryTooltipOpen = true;

			isAdventurePending = false;
			adventurePendingTier = 0;
			adventurePendingFloor = 1;

			// Task progress restarts. Tasks 41 to 44 then get the same increments LevelUp gives
			// for each level, counting the starting level 1.
			tasksManager.InitializeData();
			tasksManager.IncrementTaskProgress(41);
			tasksManager.IncrementTaskProgress(42);
			tasksManager.IncrementTaskProgress(43);
			tasksManager.IncrementTaskProgress(44);
			// Written at once so the next launch loads this profile instead of building it again.
			SaveData();
		}
	}

	/// <summary>
	/// Recomputes every final stat. It sums equipment, derives each stat from base, attribute and
	/// equipment, then refreshes labels, the in-run UI when a run is pending, and the underwear.
	/// The attribute buttons and ResetSkillPoints call it for this recalculation.
	/// </summary>
	public void UpdateEquippedItems()
	{
		equipmentHP = 0;
		equipmentHPRecovery = 0;
		equipmentEvasion = 0;
		equipmentATKMin = 0;
		equipmentATKMax = 0;
		equipmentCriticalChance = 0;
		equipmentCriticalDamage = 0;
		equipmentManaBonus = 0;
		equipmentSpellpowerBonus = 0;
		equipmentLuckBonus = 0;

		for (int i = 0; i < inventories.Count; i++)
		{
			// Only element 0 of each equipped list counts, and an empty list contributes nothing.
			if (inventories[i].equippedItem.Count != 0)
			{
				equipmentHP = equipmentHP + inventories[i].equippedItem[0].itemHP;
				equipmentHPRecovery = equipmentHPRecovery + inventories[i].equippedItem[0].itemHPRecovery;
				equipmentEvasion = equipmentEvasion + inventories[i].equippedItem[0].itemEvasion;
				equipmentATKMin = equipmentATKMin + inventories[i].equippedItem[0].itemATKMin;
				equipmentATKMax = equipmentATKMax + inventories[i].equippedItem[0].itemATKMax;
				equipmentCriticalChance = equipmentCriticalChance + inventories[i].equippedItem[0].itemCriticalChance;
				equipmentCriticalDamage = equipmentCriticalDamage + inventories[i].equippedItem[0].itemCriticalDamage;
				equipmentManaBonus = equipmentManaBonus + inventories[i].equippedItem[0].itemManaBonus;
				equipmentSpellpowerBonus = equipmentSpellpowerBonus + inventories[i].equippedItem[0].itemSpellpowerBonus;
				equipmentLuckBonus = equipmentLuckBonus + inventories[i].equippedItem[0].itemLuckBonus;
			}
		}

		// Strength drives health, recovery and evasion. At level 1 with each attribute at 1, no
		// equipment and no artifacts: HP 20 + 1*5 = 25, recovery 0 + 1 = 1, evasion 2 + 0.5 = 2.5.
		playerHP = playerHPBase + attributeStrength * playerHPDelta + equipmentHP;
		playerHPRecovery = playerHPRecoveryBase + attributeStrength * playerHPRecoveryDelta + equipmentHPRecovery;
		playerEvasion = playerEvasionBase + attributeStrength * playerEvasionDelta + equipmentEvasion;
		// Agility drives attack and the critical values. Min and max share one base-plus-agility
		// term and differ only by equipment: 4 + 1*1 = 5 gives an attack of 5-5 with nothing
		// equipped.
		playerATKMin = playerATKBase + attributeAgility * playerATKDelta + equipmentATKMin;
		playerATKMax = playerATKBase + attributeAgility * playerATKDelta + equipmentATKMax;
		playerCriticalChance = playerCriticalChanceBase + attributeAgility * playerCriticalChanceDelta + equipmentCriticalChance;
		playerCriticalDamage = playerCriticalDamageBase + attributeAgility * playerCriticalDamageDelta + equipmentCriticalDamage;
		// Intellect drives mana, spellpower and luck. At intellect 1 that gives 4 + 1 = 5 mana,
		// 100 + 10 = 110 spellpower, and luck 5 + 1 = 6 under religion 0.
		playerMana = playerManaBase + attributeIntellect * playerManaDelta + equipmentManaBonus;
		playerSpellpower = playerSpellpowerBase + attributeIntellect * playerSpellpowerDelta + equipmentSpellpowerBonus;
		playerLuck = playerLuckBase + attributeIntellect * playerLuckDelta + equipmentLuckBonus;

		UpdateTexts();

		// The in-run UI is refreshed only while a saved run is marked pending.
		if (isAdventurePending)
		{
			cellsManager.UpdateAdventureUI();
		}

		UpdateUnderwear();
	}

	public void DefineCurrentEXPMilestone()
	{
		// Milestones are indexed by level minus one, so level 1 needs 100 and level 20 needs
		// 25000. Level 0 would read index -1 and throw, so this must run after InitializeData has
		// raised a fresh save to level 1.
		if (playerLVL < playerEXPMilestones.Length)
		{
			currentEXPMilestone = playerEXPMilestones[playerLVL - 1];
		}
		if (playerLVL >= playerEXPMilestones.Length)
		{
			// From level 21 on, every level uses the final entry, 50000.
			currentEXPMilestone = playerEXPMilestones[20];
		}
	}

	/// <summary>
	/// Rewrites every label from the current fields. Its only side effects are button
	/// interactability and colors, so it can be called after any change.
	/// </summary>
	public void UpdateTexts()
	{
		textPlayerLevel.text = playerLVL.ToString();
		// Float division followed by truncation to int: 249 EXP of a 250 milestone shows 99%, not
		// 100%.
		textPlayerExperience.text = ((int)(playerEXP * 100f / currentEXPMilestone)).ToString() + "%";

		textPlayerHealth.text = playerHP.ToString();
		textPlayerAttack.text = playerATKMin.ToString() + "-" + playerATKMax.ToString();

		textPlayerGold.text = coins.ToString();
		textPlayerGems.text = gems.ToString();

		textPlayerMana.text = playerMana.ToString();

		// Outside a run the bars show full, because max and value both take the full stat.
		healthBarSlider.maxValue = playerHP;
		healthBarSlider.value = playerHP;

		manaBarSlider.maxValue = playerMana;
		manaBarSlider.value = playerMana;

		experienceBarSlider.maxValue = currentEXPMilestone;
		experienceBarSlider.value = playerEXP;

		//Character page

		textLevelAndAttributePoints.text = LocalizationManager.Localize("character_progress_level_points", playerLVL.ToString(), attributePoints.ToString());
		textExperienceProgress.text = LocalizationManager.Localize("character_progress_experience", playerEXP.ToString(), currentEXPMilestone.ToString());

		sliderExperienceProgress.maxValue = currentEXPMilestone;
		sliderExperienceProgress.value = playerEXP;

		textStatStrength.text = LocalizationManager.Localize("character_strength", attributeStrength.ToString());
		textStatAgility.text = LocalizationManager.Localize("character_agility", attributeAgility.ToString());
		textStatIntellect.text = LocalizationManager.Localize("character_intelligence", attributeIntellect.ToString());
		textStatHealth.text = LocalizationManager.Localize("character_health", playerHP.ToString());
		textStatRecovery.text = LocalizationManager.Localize("character_recovery", playerHPRecovery.ToString());
		textStatEvasion.text = LocalizationManager.Localize("character_evasion", playerEvasion.ToString());
		textStatAttack.text = LocalizationManager.Localize("character_attack", playerATKMin.ToString(), playerATKMax.ToString());
		textStatCriticalChance.text = LocalizationManager.Localize("character_criticalchance", playerCriticalChance.ToString());
		textStatCriticalDamage.text = LocalizationManager.Localize("character_criticaldamage", playerCriticalDamage.ToString());
		textStatMana.text = LocalizationManager.Localize("character_mana", playerMana.ToString());
		textStatSpellpower.text = LocalizationManager.Localize("character_spellpower", playerSpellpower.ToString());
		textStatLuck.text = LocalizationManager.Localize("character_luck", playerLuck.ToString());

		//Inventory tooltip text

		textTootlipHealth.text = playerHP.ToString();
		textTootlipRecovery.text = playerHPRecovery.ToString();
		textTootlipEvasion.text = playerEvasion.ToString() + "%";
		textTootlipAttack.text = playerATKMin.ToString() + "-" + playerATKMax.ToString();
		textTootlipCriticalChance.text = playerCriticalChance.ToString() + "%";
		textTootlipCriticalDamage.text = playerCriticalDamage.ToString() + "%";
		textTootlipMana.text = playerMana.ToString();
		textTootlipSpellpower.text = playerSpellpower.ToString() + "%";
		textTootlipLuck.text = playerLuck.ToString();

		//Religion and gender text

		if (playerReligionId == 0)
		{
			// Religion ids are zero-based but the localization keys are one-based, so id 0 reads
			// religion_1_name. An id outside 0 to 5 leaves the previous text.
			textCurrentReligion.text = LocalizationManager.Localize("character_religion_current") + " <color=#bbfff7>" + LocalizationManager.Localize("religion_1_name") + "</color>";
			// Carriage returns and newlines are stripped, so a localized value that contains a
			// line break cannot split the one-line label.
			textCurrentReligion.text = textCurrentReligion.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

		}
		if (playerReligionId == 1)
		{
			textCurrentReligion.text = LocalizationManager.Localize("character_religion_current") + " <color=#bbfff7>" + LocalizationManager.Localize("religion_2_name") + "</color>";
			textCurrentReligion.text = textCurrentReligion.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerReligionId == 2)
		{
			textCurrentReligion.text = LocalizationManager.Localize("character_religion_current") + " <color=#bbfff7>" + LocalizationManager.Localize("religion_3_name") + "</color>";
			textCurrentReligion.text = textCurrentReligion.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerReligionId == 3)
		{
			textCurrentReligion.text = LocalizationManager.Localize("character_religion_current") + " <color=#bbfff7>" + LocalizationManager.Localize("religion_4_name") + "</color>";
			textCurrentReligion.text = textCurrentReligion.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerReligionId == 4)
		{
			textCurrentReligion.text = LocalizationManager.Localize("character_religion_current") + " <color=#bbfff7>" + LocalizationManager.Localize("religion_5_name") + "</color>";
			textCurrentReligion.text = textCurrentReligion.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerReligionId == 5)
		{
			textCurrentReligion.text = LocalizationManager.Localize("character_religion_current") + " <color=#bbfff7>" + LocalizationManager.Localize("religion_6_name") + "</color>";
			textCurrentReligion.text = textCurrentReligion.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}

		//Class text

		if (playerClassId == 0)
		{
			// Class ids map to keys with the same number, class_0_name to class_5_name, unlike the
			// religion keys.
			textCurrentClass.text = LocalizationManager.Localize("character_class_current") + " <color=#bbfff7>" + LocalizationManager.Localize("class_0_name") + "</color>";
			textCurrentClass.text = textCurrentClass.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

		}
		if (playerClassId == 1)
		{
			textCurrentClass.text = LocalizationManager.Localize("character_class_current") + " <color=#bbfff7>" + LocalizationManager.Localize("class_1_name") + "</color>";
			textCurrentClass.text = textCurrentClass.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerClassId == 2)
		{
			textCurrentClass.text = LocalizationManager.Localize("character_class_current") + " <color=#bbfff7>" + LocalizationManager.Localize("class_2_name") + "</color>";
			textCurrentClass.text = textCurrentClass.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerClassId == 3)
		{
			textCurrentClass.text = LocalizationManager.Localize("character_class_current") + " <color=#bbfff7>" + LocalizationManager.Localize("class_3_name") + "</color>";
			textCurrentClass.text = textCurrentClass.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerClassId == 4)
		{
			textCurrentClass.text = LocalizationManager.Localize("character_class_current") + " <color=#bbfff7>" + LocalizationManager.Localize("class_4_name") + "</color>";
			textCurrentClass.text = textCurrentClass.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		if (playerClassId == 5)
		{
			textCurrentClass.text = LocalizationManager.Localize("character_class_current") + " <color=#bbfff7>" + LocalizationManager.Localize("class_5_name") + "</color>";
			textCurrentClass.text = textCurrentClass.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}

		//Race and gender text

		if (playerRaceId == 0)	//First race
		{
			// Race ids 0 to 2 read appearance_race_1 to _3, and gender 0 or 1 reads
			// appearance_gender_1 or _2. Any other pair leaves the label unchanged.
			if (playerGenderId == 0)
			{
				textCurrentGenderRace.text = LocalizationManager.Localize("character_appearance_current") + " <color=#bbfff7>" + LocalizationManager.Localize("appearance_race_1") + ", " + LocalizationManager.Localize("appearance_gender_1") + "</color>";
				textCurrentGenderRace.text = textCurrentGenderRace.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
			if (playerGenderId == 1)
			{
				textCurrentGenderRace.text = LocalizationManager.Localize("character_appearance_current") + " <color=#bbfff7>" + LocalizationManager.Localize("appearance_race_1") + ", " + LocalizationManager.Localize("appearance_gender_2") + "</color>";
				textCurrentGenderRace.text = textCurrentGenderRace.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}
		if (playerRaceId == 1)	//Second race
		{
			if (playerGenderId == 0)
			{
				textCurrentGenderRace.text = LocalizationManager.Localize("character_appearance_current") + " <color=#bbfff7>" + LocalizationManager.Localize("appearance_race_2") + ", " + LocalizationManager.Localize("appearance_gender_1") + "</color>";
				textCurrentGenderRace.text = textCurrentGenderRace.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
			if (playerGenderId == 1)
			{
				textCurrentGenderRace.text = LocalizationManager.Localize("character_appearance_current") + " <color=#bbfff7>" + LocalizationManager.Localize("appearance_race_2") + ", " + LocalizationManager.Localize("appearance_gender_2") + "</color>";
				textCurrentGenderRace.text = textCurrentGenderRace.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}
		if (playerRaceId == 2)	//Third race
		{
			if (playerGenderId == 0)
			{
				textCurrentGenderRace.text = LocalizationManager.Localize("character_appearance_current") + " <color=#bbfff7>" + LocalizationManager.Localize("appearance_race_3") + ", " + LocalizationManager.Localize("appearance_gender_1") + "</color>";
				textCurrentGenderRace.text = textCurrentGenderRace.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
			if (playerGenderId == 1)
			{
				textCurrentGenderRace.text = LocalizationManager.Localize("character_appearance_current") + " <color=#bbfff7>" + LocalizationManager.Localize("appearance_race_3") + ", " + LocalizationManager.Localize("appearance_gender_2") + "</color>";
				textCurrentGenderRace.text = textCurrentGenderRace.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}




		// Five gems is the threshold for the three paid buttons. Below it they are disabled, with
		// grey labels and red prices.
		if (gems < 5)
		{
			buttonResetSkills.interactable = false;
			textButtonResetSkills.color = new Color32(127, 127, 127, 255);
			textPriceResetSkills.color = new Color32(255, 24, 0, 255);
			buttonChangeReligion.interactable = false;
			textButtonChangeReligion.color = new Color32(127, 127, 127, 255);
			textPriceChangeReligion.color = new Color32(255, 24, 0, 255);
			buttonChangeAppearance.interactable = false;
			textButtonChangeAppearance.color = new Color32(127, 127, 127, 255);
			textPriceChangeAppearance.color = new Color32(255, 24, 0, 255);
		}
		else
		{
			buttonResetSkills.interactable = true;
			textButtonResetSkills.color = new Color32(254, 254, 254, 255);
			textPriceResetSkills.color = new Color32(255, 248, 220, 255);
			buttonChangeReligion.interactable = true;
			textButtonChangeReligion.color = new Color32(254, 254, 254, 255);
			textPriceChangeReligion.color = new Color32(255, 248, 220, 255);
			buttonChangeAppearance.interactable = true;
			textButtonChangeAppearance.color = new Color32(254, 254, 254, 255);
			textPriceChangeAppearance.color = new Color32(255, 248, 220, 255);
		}

		// With no points to spend, the attribute buttons are disabled and their delta previews
		// hidden.
		if (attributePoints == 0)
		{
			buttonStrength.interactable = false;
			buttonAgility.interactable = false;
			buttonIntellect.interactable = false;
			textStrengthDeltas.enabled = false;
			textAgilityDeltas.enabled = false;
			textIntellectDeltas.enabled = false;
		}
		else
		{
			buttonStrength.interactable = true;
			buttonAgility.interactable = true;
			buttonIntellect.interactable = true;
			textStrengthDeltas.enabled = true;
			textAgilityDeltas.enabled = true;
			textIntellectDeltas.enabled = true;
		}

		// This runs after the gem check, so it wins. When every point earned since level 1 is
		// unspent (level 4 with 3 points), a reset would change nothing, so the reset button is
		// greyed even with enough gems. The price color keeps what the gem check set.
		if (attributePoints == playerLVL - 1)
		{
			buttonResetSkills.interactable = false;
			textButtonResetSkills.color = new Color32(127, 127, 127, 255);
		}

	}

	/// <summary>
	/// Swaps the body sprite and eye animator by gender and race, so playerRaceId must be a valid
	/// index into the chosen arrays. A gender other than 0 or 1 leaves the body as it was, but
	/// underwear and labels still refresh.
	/// </summary>
	public void UpdateGenderAndRace()
	{
		if (playerGenderId == 0)
		{
			playerBodySpriteRenderer.sprite = playerMaleSpriteReferences[playerRaceId];
			eyesAnimator.runtimeAnimatorController = eyesMaleAnimatorReferences[playerRaceId];
			playerShadowSprites[0].SetActive(true);
			playerShadowSprites[1].SetActive(false);
		}
		if (playerGenderId == 1)
		{
			playerBodySpriteRenderer.sprite = playerFemaleSpriteReferences[playerRaceId];
			eyesAnimator.runtimeAnimatorController = eyesFemaleAnimatorReferences[playerRaceId];
			playerShadowSprites[0].SetActive(false);
			playerShadowSprites[1].SetActive(true);
		}

		UpdateUnderwear();

		UpdateTexts();
	}

	public void UpdateUnderwear()
	{
		// A male body, or exactly one item equipped in the second inventory, clears the underwear
		// sprite.
		if (playerGenderId == 0 || inventories[1].equippedItem.Count == 1)
		{
			underwearSpriteRenderer.sprite = null;
		}
		// A female body with that inventory empty gets the race's underwear. Race ids outside 0 to
		// 2 keep the current sprite.
		if ((playerGenderId == 1) && (inventories[1].equippedItem.Count == 0))
		{
			if (playerRaceId == 0)
			{
				underwearSpriteRenderer.sprite = underwearSprites[0];
			}
			if (playerRaceId == 1)
			{
				underwearSpriteRenderer.sprite = underwearSprites[1];
			}
			if (playerRaceId == 2)
			{
				underwearSpriteRenderer.sprite = underwearSprites[2];
			}
		}
	}

	/// <summary>
	/// An unfinished tutorial opens the language popup first, hides the main areas and swaps each
	/// popup's accept button for its tutorial variant. A finished one keeps the regular buttons.
	/// </summary>
	public void InitiateFTUE()
	{
		if (isTutorialFinished == false)
		{
			UILocalizationPopup.OpenCloseUIPopup();

			UICore.SetActive(false); //Disables core area
			UIChests.SetActive(false); //Disables chests area
			UIBottomBar.SetActive(false); //Disables bottom bar

			UICharacterLookPopupScript.Prime(); //Hide locked avatars underware and regenerate close button to remove listeners

			localizationManager.SetLocalization(localizationLanguage);
			localizationManager.Prime();

			UICharacterLookPopupAccept.SetActive(false);
			UICharacterLookPopupAcceptFTUE.SetActive(true);
			UICharacterReligionPopupAccept.SetActive(false);
			UICharacterReligionPopupAcceptFTUE.SetActive(true);
			UICharacterClassPopupAccept.SetActive(false);
			UICharacterClassPopupAcceptFTUE.SetActive(true);
			UILocalizationPopupAccept.SetActive(false);
			UILocalizationPopupAcceptFTUE.SetActive(true);
		}

		if (isTutorialFinished == true)
		{
			UICharacterLookPopupAccept.SetActive(true);
			UICharacterLookPopupAcceptFTUE.SetActive(false);
			UICharacterReligionPopupAccept.SetActive(true);
			UICharacterReligionPopupAcceptFTUE.SetActive(false);
			UICharacterClassPopupAccept.SetActive(true);
			UICharacterClassPopupAcceptFTUE.SetActive(false);
			UILocalizationPopupAccept.SetActive(true);
			UILocalizationPopupAcceptFTUE.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the flag and restores the regular accept buttons, then saves so the tutorial branch of
	/// InitiateFTUE is skipped on the next launch.
	/// </summary>
	public void FinishFTUE()
	{
		isTutorialFinished = true;
		
		UICharacterLookPopupAccept.SetActive(true);
		UICharacterLookPopupAcceptFTUE.SetActive(false);
		UICharacterReligionPopupAccept.SetActive(true);
		UICharacterReligionPopupAcceptFTUE.SetActive(false);
		UICharacterClassPopupAccept.SetActive(true);
		UICharacterClassPopupAcceptFTUE.SetActive(false);
		UILocalizationPopupAccept.SetActive(true);
		UILocalizationPopupAcceptFTUE.SetActive(false);

		SaveData();
	}

	/// <summary>
	/// On screens at least 1.8 times taller than wide, orthographicSize = 5.4 * height / width
	/// keeps the visible width at 10.8 world units. For 1080x2340 the ratio is 2.1667 and the size
	/// 11.7, so the width is 2 * 11.7 / 2.1667 = 10.8. Shorter screens keep the scene's camera
	/// size.
	/// </summary>
	public void AdjustCamera()
	{
		if ((float)Screen.height / Screen.width >= 1.8f)
		{
			mainCamera.orthographicSize = 5.4f * ((float)Screen.height / Screen.width);
			// The bottom bar moves to local y -50 only on these tall screens.
			UIBottomBar.transform.localPosition = new Vector3(0, -50, 0);
		}
	}

	/// <summary>
	/// Sizes the vignette to the full view. With orthographic size 11.7 on 1080x2340, the height is
	/// 23.4 and the width is 23.4 * 1080 / 2340 = 10.8.
	/// </summary>
	public void AdjustVignette()
	{
		float height = Camera.main.orthographicSize * 2f;
		float width = height * Screen.width / Screen.height;
		vignetteSpriteRenderer.size = new Vector2(width, height);
	}

	/// <summary>
	/// tier is one-based. A new best is stored, saved and pushed to the starters. Reaching floor 10
	/// or 25 feeds a task whether or not it is a new best, so those tasks can advance on every run
	/// that hits those floors.
	/// </summary>
	public void UpdateFloorMax(int tier, int floor)
	{
		if (tierFloorMax[tier - 1] < floor)
		{
			tierFloorMax[tier - 1] = floor;
			SaveData();
			UpdateAdventureStarters();
		}

		// Tasks 8 to 12 belong to floor 10 of tiers 1 to 5, and tasks 50 to 54 below belong to
		// floor 25.
		if(floor == 10)
		{
			if(tier == 1)
			{
				tasksManager.IncrementTaskProgress(8);
			}
			if (tier == 2)
			{
				tasksManager.IncrementTaskProgress(9);
			}
			if (tier == 3)
			{
				tasksManager.IncrementTaskProgress(10);
			}
			if (tier == 4)
			{
				tasksManager.IncrementTaskProgress(11);
			}
			if (tier == 5)
			{
				tasksManager.IncrementTaskProgress(12);
			}
		}
		if (floor == 25)
		{
			if (tier == 1)
			{
				tasksManager.IncrementTaskProgress(50);
			}
			if (tier == 2)
			{
				tasksManager.IncrementTaskProgress(51);
			}
			if (tier == 3)
			{
				tasksManager.IncrementTaskProgress(52);
			}
			if (tier == 4)
			{
				tasksManager.IncrementTaskProgress(53);
			}
			if (tier == 5)
			{
				tasksManager.IncrementTaskProgress(54);
			}
		}
	}

	/// <summary>
	/// Same rule as floors: only a strictly higher score is stored and saved, and an equal score
	/// changes nothing.
	/// </summary>
	public void UpdateScoreMax(int tier, int score)
	{
		if (scoreFloorMax[tier - 1] < score)
		{
			scoreFloorMax[tier - 1] = score;
			SaveData();
			UpdateAdventureStarters();
		}
	}

	/// <summary>
	/// Marks the tier's main quest complete unless its optional quest already is, so status 3 is
	/// never lowered to 2. UpdateAdventureStarters then opens the next tier and saves again.
	/// </summary>
	public void UpdateMainQuestsStatus(int tier)
	{
		if (questStatus[tier - 1] != 3) //If not finished
		{
			questStatus[tier - 1] = 2;
			SaveData();
			UpdateAdventureStarters();
			journalNavigationScript.EnableDisableNotify();
			journalNavigationScript.EnableDisableButtons();
		}
	}

	/// <summary>
	/// Status 3 is set before InitializeData, so the new artifact bonus is included.
	/// UpdateEquippedItems then turns the new bases into final stats. InitializeData also repeats
	/// the task increments for every tier at status 3.
	/// </summary>
	public void UpdateOptionalQuestsStatus(int tier)
	{
		questStatus[tier - 1] = 3;
		UpdateAdventureStarters();
		InitializeData();
		UpdateEquippedItems();
		SaveData();
	}

	/// <summary>
	/// tier is one-based. The new count is saved and shown on the starter at once.
	/// </summary>
	public void IncrementAdventureRunsCounter(int tier)
	{
		adventureRunsCounter[tier - 1] = adventureRunsCounter[tier - 1] + 1;
		SaveData();
		UpdateAdventureStarters();
	}

	/// <summary>
	/// Pushes the saved records into each starter and derives quest visibility from questStatus,
	/// opening tiers as it goes. It then unlocks classes and saves.
	/// </summary>
	public void UpdateAdventureStarters()
	{
		//UpdateUI
		for (int i = 0; i < allAdventureStarters.Length; i++)
		{
			allAdventureStarters[i].bestFloor = tierFloorMax[i];
			allAdventureStarters[i].bestScore = scoreFloorMax[i];
			allAdventureStarters[i].runsCount = adventureRunsCounter[i];
			allAdventureStarters[i].UpdateUITexts();
		}

		//Hide/show quests
		for (int i = 0; i < allAdventureStarters.Length - 1; i++)
		{
			// The loop stops one short of the last starter because it also touches i + 1. Status 0
			// or 1 keeps the next tier hidden, and any status from 1 to 3 starts this tier's
			// quest.
			if (questStatus[i] == 0 || questStatus[i] == 1)
			{
				allAdventureStarters[i + 1].HideQuest();
			}
			if (questStatus[i] == 1 || questStatus[i] == 2 || questStatus[i] == 3)
			{
				allAdventureStarters[i].StartQuest();
			}
			// A finished main quest starts the next tier and lifts its status from 0 to 1. The
			// loop reaches i + 1 afterwards, so with {2, 0, 0, 0, 0} tier 2 becomes 1 and is
			// started, while tiers 3 to 5 stay hidden.
			if (questStatus[i] == 2 || questStatus[i] == 3)
			{
				allAdventureStarters[i].CompleteMainQuest();
				allAdventureStarters[i + 1].StartQuest();
				if (questStatus[i + 1] == 0)
				{
					questStatus[i + 1] = 1;
				}
			}
			if (questStatus[i] == 3)
			{
				allAdventureStarters[i].CompleteOptionalQuest();
			}
		}

		//Check completed optional quests
		for (int i = 0; i < allAdventureStarters.Length; i++)
		{
			// This pass includes the last starter, which the loop above never visits as index i.
			if (questStatus[i] == 2) //if main quest for current quest is already completed
			{
				allAdventureStarters[i].CompleteMainQuest();
			}
			if (questStatus[i] == 3) //if main quest for current quest is already completed
			{
				allAdventureStarters[i].CompleteMainQuest();
				allAdventureStarters[i].CompleteOptionalQuest();
			}
		}

		journalNavigationScript.EnableDisableNotify();

		UnlockClasses();

		// Saves because the pass above may have lifted a status from 0 to 1.
		SaveData();
	}

	public void UpdateJournalPage(int pageNumber)
	{
		journalPage = pageNumber;
		SaveData();
	}

	/// <summary>
	/// Card k unlocks once tier k + 1's main quest is complete (status 2 or 3). Only four cards are
	/// tied to quests here, so tier 5's status unlocks none. This runs on every starter refresh, so
	/// Unlock can be called repeatedly.
	/// </summary>
	public void UnlockClasses()
	{
		if (questStatus[0] > 1)
		{
			classCards[0].Unlock();
		}
		if (questStatus[1] > 1)
		{
			classCards[1].Unlock();
		}
		if (questStatus[2] > 1)
		{
			classCards[2].Unlock();
		}
		if (questStatus[3] > 1)
		{
			classCards[3].Unlock();
		}
	}

	public void ShowGameplay()
	{
		Metagame.SetActive(false);
		Adventure.SetActive(true);
	}

	/// <summary>
	/// Labels are refreshed on return, since coins, gems and EXP may have changed during the run.
	/// </summary>
	public void ShowMetagame()
	{
		Adventure.SetActive(false);
		Metagame.SetActive(true);
		UpdateTexts();
	}

	/// <summary>
	/// Plays sound 14, floats a green +amount near the gold counter and flashes it, then saves and
	/// refreshes.
	/// </summary>
	public void IncrementCoins(int amount)
	{
		soundManager.PlaySFX(14);
		coins = coins + amount;
		cellsManager.ShowCombatText("+" + amount.ToString(), new Vector3(3.4f, 6.8f, 0.0f), new Color32(36, 255, 0, 255));
		cellsManager.HighlightValueChange(true, textPlayerGold);
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// Subtracts and then clamps at 0, so spending 30 of 20 coins leaves 0 while the floating text
	/// still shows -30.
	/// </summary>
	public void DecrementCoins(int amount)
	{
		coins = coins - amount;
		cellsManager.ShowCombatText("-" + amount.ToString(), new Vector3(3.4f, 6.8f, 0.0f), new Color32(255, 24, 0, 255));
		cellsManager.HighlightValueChange(false, textPlayerGold);
		if (coins <= 0)
		{
			coins = 0;
		}
		SaveData();
		UpdateTexts();
	}

	public void IncrementGems(int amount)
	{
		soundManager.PlaySFX(16);
		gems = gems + amount;
		cellsManager.ShowCombatText("+" + amount.ToString(), new Vector3(3.4f, 5.0f, 0.0f), new Color32(36, 255, 0, 255));
		cellsManager.HighlightValueChange(true, textPlayerGems);
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// Same clamp as coins. The floating text and highlight appear only for a positive amount, so a
	/// call with 0 just saves and refreshes.
	/// </summary>
	public void DecrementGems(int amount)
	{
		gems = gems - amount;
		if (amount > 0)
		{
			cellsManager.ShowCombatText("-" + amount.ToString(), new Vector3(3.4f, 5.0f, 0.0f), new Color32(255, 24, 0, 255));
			cellsManager.HighlightValueChange(false, textPlayerGems);
		}
		if (gems <= 0)
		{
			gems = 0;
		}
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// LevelUp runs before the save, so a level gained here is written in the same save. LevelUp
	/// grants at most one level per branch, and leftover EXP waits for the next gain. At level 1,
	/// gaining 400 gives level 2 with 300 EXP of 250.
	/// </summary>
	public void IncrementExp(int amount)
	{
		playerEXP = playerEXP + amount;
		cellsManager.ShowCombatText("+" + amount.ToString(), new Vector3(3.4f, 8.6f, 0.0f), new Color32(251, 243, 217, 255));
		LevelUp();
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// Lowers EXP within the current level only, clamped at 0. It never lowers playerLVL.
	/// </summary>
	public void DecrementExp(int amount)
	{
		playerEXP = playerEXP - amount;
		cellsManager.ShowCombatText("-" + amount.ToString(), new Vector3(3.4f, 8.6f, 0.0f), new Color32(255, 24, 0, 255));
		if (playerEXP <= 0)
		{
			playerEXP = 0;
		}
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// EXP must strictly exceed the milestone, so exactly 100 at level 1 does not level up. For
	/// example, 120 EXP at level 1 becomes level 2 with 20 EXP and one new attribute point.
	/// </summary>
	public void LevelUp()
	{
		if (playerLVL < playerEXPMilestones.Length && playerEXP > currentEXPMilestone)
		{
			soundManager.PlaySFX(21);
			cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0f, 4f, 0f), 46); //Level Up animation
			playerEXP = playerEXP - playerEXPMilestones[playerLVL - 1];
			playerLVL = playerLVL + 1;
			attributePoints = attributePoints + 1;
			UpdateNotifyCharacterSkillPoints();
			tasksManager.IncrementTaskProgress(41);
			tasksManager.IncrementTaskProgress(42);
			tasksManager.IncrementTaskProgress(43);
			tasksManager.IncrementTaskProgress(44);
		}
		// At or past the end of the milestone table every further level costs the last entry,
		// 50000 EXP. This check runs after the first one, so a hero who reaches the last table
		// level in the first branch can gain a second level in the same call if EXP is still above
		// 50000.
		if (playerLVL >= playerEXPMilestones.Length && playerEXP > playerEXPMilestones[20])
		{
			soundManager.PlaySFX(21);
			cellsManager.vfxManager.PlayOneShotVFX(new Vector3(0f, 4f, 0f), 46); //Level Up animation
			playerEXP = playerEXP - playerEXPMilestones[20];
			playerLVL = playerLVL + 1;
			attributePoints = attributePoints + 1;
			UpdateNotifyCharacterSkillPoints();
			tasksManager.IncrementTaskProgress(41);
			tasksManager.IncrementTaskProgress(42);
			tasksManager.IncrementTaskProgress(43);
			tasksManager.IncrementTaskProgress(44);
		}
		// The milestone is refreshed only here, after both checks; the second branch compares
		// against the last entry, which is what it subtracts.
		DefineCurrentEXPMilestone();
	}

	public void UpdateNotifyCharacterSkillPoints()
	{
		if (attributePoints > 0)
		{
			notifyCharacterSkillPoints.SetActive(true);
		}
		if (attributePoints <= 0)
		{
			notifyCharacterSkillPoints.SetActive(false);
		}
	}

	/// <summary>
	/// Spends a point only when one is available. The stat recalculation, save and refresh run
	/// either way.
	/// </summary>
	public void AddSTR()
	{
		if (attributePoints > 0)
		{
			attributeStrength = attributeStrength + 1;
			attributePoints = attributePoints - 1;
		}
		UpdateNotifyCharacterSkillPoints();
		UpdateEquippedItems();
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// Same flow as AddSTR, for agility.
	/// </summary>
	public void AddAGI()
	{
		if (attributePoints > 0)
		{
			attributeAgility = attributeAgility + 1;
			attributePoints = attributePoints - 1;
		}
		UpdateNotifyCharacterSkillPoints();
		UpdateEquippedItems();
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// Same flow as AddSTR, for intellect.
	/// </summary>
	public void AddINT()
	{
		if (attributePoints > 0)
		{
			attributeIntellect = attributeIntellect + 1;
			attributePoints = attributePoints - 1;
		}
		UpdateNotifyCharacterSkillPoints();
		UpdateEquippedItems();
		SaveData();
		UpdateTexts();
	}

	/// <summary>
	/// Returns every spent point, since each level above 1 granted one: level 6 always gets 5
	/// points back, whatever the split. This method deducts no gems.
	/// </summary>
	public void ResetSkillPoints()
	{
		attributeStrength = 1;
		attributeAgility = 1;
		attributeIntellect = 1;
		attributePoints = playerLVL - 1;
		UpdateNotifyCharacterSkillPoints();
		UpdateEquippedItems();


		SaveData();
		UpdateTexts();

		// Counted after the reset is saved; task 20 advances once per reset.
		tasksManager.IncrementTaskProgress(20);
	}

	public void ShowInventoryTooltip()
	{
		if (isInventoryTooltipOpen == true)
		{
			inventoryTooltip.SetActive(true);
			inventoryTooltipHighlight.SetActive(true);
		}
		else
		{
			inventoryTooltip.SetActive(false);
			inventoryTooltipHighlight.SetActive(false);
		}
	}

	/// <summary>
	/// Flips and saves the preference, then shows or hides the tooltip to match.
	/// </summary>
	public void ToggleOnOffInventoryTooltip()
	{
		isInventoryTooltipOpen = !isInventoryTooltipOpen;
		SaveData();
		ShowInventoryTooltip();
	}

	/// <summary>
	/// Stores a run snapshot and saves it. tier arrives one-based and is stored minus one. The gems
	/// parameter shadows the gems field, so this writes only adventurePendingGems.
	/// </summary>
	public void UpdateAdventurePendingStatus(bool status, int tier, int floor, int health, int mana, int skill1ID, int skill2ID, int skill3ID, int kills, int experience, int gold, int gems, int armor, int skill1CD, int skill2CD, int skill3CD, int heroPowerCD)
	{
		isAdventurePending = status;
		adventurePendingTier = tier - 1;
		adventurePendingFloor = floor;
		adventurePendingHealthCurrent = health;
		adventurePendingManaCurrent = mana;
		adventurePendingSkill1ReferenceID = skill1ID;
		adventurePendingSkill2ReferenceID = skill2ID;
		adventurePendingSkill3ReferenceID = skill3ID;
		adventurePendingKills = kills;
		adventurePendingExperience = experience;
		adventurePendingGold = gold;
		adventurePendingGems = gems;
		adventurePendingArmor = armor;
		adventurePendingSkill1CD = skill1CD;
		adventurePendingSkill2CD = skill2CD;
		adventurePendingSkill3CD = skill3CD;
		adventurePendingHeroPowerCD = heroPowerCD;
		SaveData();
	}

	/// <summary>
	/// Rebuilds a saved run in order. The starter configures cellsManager first, the restored
	/// values overwrite its fields, and skill cards are rebuilt. StartGame runs next, and after it
	/// health is capped, armor shown and cooldowns restored.
	/// </summary>
	public void StartPendingAdventure()
	{
		if (isAdventurePending == true)
		{
			allAdventureStarters[adventurePendingTier].ConfigureCellsManager();
			cellsManager.currentFloor = adventurePendingFloor;
			cellsManager.playerHPCurrent = adventurePendingHealthCurrent;
			cellsManager.playerManaCurrent = adventurePendingManaCurrent;
			cellsManager.summaryKills = adventurePendingKills;
			cellsManager.summaryEXPGained = adventurePendingExperience;
			cellsManager.summaryCoinsCollected = adventurePendingGold;
			cellsManager.summaryGemsCollected = adventurePendingGems;
			cellsManager.playerArmorCurrent = adventurePendingArmor;
			cellsManager.ManageFaceDamage();
			cellsManager.ManageVignette();
			if (adventurePendingSkill1ReferenceID != 0)
			{
				// Reference ids are one-based, so id 3 reads allSkills[2].
				cellsManager.allSkillCards[0].referenceSkill = allSkillsDatabase.allSkills[adventurePendingSkill1ReferenceID - 1];
				cellsManager.allSkillCards[0].CreateSkillCard();

				if (adventurePendingSkill1CD >0)
				{
					// Before StartGame the current cooldown is set to the saved value plus one.
					// After StartGame, RestoreCooldown receives the saved value itself.
					cellsManager.allSkillCards[0].skillCooldownCurrent = adventurePendingSkill1CD + 1;
				}
			}
			if (adventurePendingSkill2ReferenceID != 0)
			{
				cellsManager.allSkillCards[1].referenceSkill = allSkillsDatabase.allSkills[adventurePendingSkill2ReferenceID - 1];
				cellsManager.allSkillCards[1].CreateSkillCard();

				if (adventurePendingSkill2CD > 0)
				{
					cellsManager.allSkillCards[1].skillCooldownCurrent = adventurePendingSkill2CD + 1;
				}
			}
			if (adventurePendingSkill3ReferenceID != 0)
			{
				cellsManager.allSkillCards[2].referenceSkill = allSkillsDatabase.allSkills[adventurePendingSkill3ReferenceID - 1];
				cellsManager.allSkillCards[2].CreateSkillCard();

				if (adventurePendingSkill3CD > 0)
				{
					cellsManager.allSkillCards[2].skillCooldownCurrent = adventurePendingSkill3CD + 1;
				}
			}

			if (adventurePendingHeroPowerCD > 0)
			{
				cellsManager.classSkillCard.skillCooldownCurrent = adventurePendingHeroPowerCD + 1;
			}

			allAdventureStarters[adventurePendingTier].StartGame();

			// Final stats come from current equipment and can give a lower maximum than when the
			// run was saved, so health is capped at it.
			if (cellsManager.playerHPCurrent > playerHP)
			{
				cellsManager.playerHPCurrent = playerHP;
			}

			if (cellsManager.playerArmorCurrent > 0)
			{
				cellsManager.ShowArmorBadge();
			}

			// Cooldowns are restored after StartGame, and the status label is cleared for each
			// slot still cooling down.
			if (adventurePendingSkill1CD > 0)
			{
				cellsManager.allSkillCards[0].RestoreCooldown(adventurePendingSkill1CD);
				cellsManager.allSkillCards[0].textCardStatus.text = string.Empty;

			}
			if (adventurePendingSkill2CD > 0)
			{
				cellsManager.allSkillCards[1].RestoreCooldown(adventurePendingSkill2CD);
				cellsManager.allSkillCards[1].textCardStatus.text = string.Empty;

			}
			if (adventurePendingSkill3CD > 0)
			{
				cellsManager.allSkillCards[2].RestoreCooldown(adventurePendingSkill3CD);
				cellsManager.allSkillCards[2].textCardStatus.text = string.Empty;

			}

			if (adventurePendingHeroPowerCD > 0)
			{
				cellsManager.classSkillCard.RestoreCooldown(adventurePendingHeroPowerCD);
				cellsManager.classSkillCard.textCardStatus.text = string.Empty;

			}
		}
	}

	/// <summary>
	/// Overwrites playerData.save in Application.persistentDataPath with a PlayerAttributesData
	/// snapshot. Derived stats are left out and rebuilt at launch. Arrays are assigned by
	/// reference, so the snapshot shares them with this object until it is serialized.
	/// </summary>
	public void SaveData()
	{
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

		System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/playerData.save");

		PlayerAttributesData data = new PlayerAttributesData();
		data.attributeStrengthSaveData = attributeStrength;
		data.attributeAgilitySaveData = attributeAgility;
		data.attributeIntellectSaveData = attributeIntellect;
		data.attributePointsSaveData = attributePoints;
		data.playerLVLSaveData = playerLVL;
		data.playerEXPSaveData = playerEXP;
		data.playerNameSaveData = playerName;
		data.playerReligionIdSaveData = playerReligionId;
		data.playerClassIdSaveData = playerClassId;
		data.playerGenderIdSaveData = playerGenderId;
		data.playerRaceIdSaveData = playerRaceId;
		data.isTutorialFinishedSaveData = isTutorialFinished;
		data.isTutorialTooltipFinishedSaveData = isTutorialTooltipsFinished;
		data.isEventTooltipOpenSaveData = isEventTooltipOpen;
		data.isSpellTooltipOpenSaveData = isSpellTooltipOpen;
		data.isSummaryTooltipOpenSaveData = isSummaryTooltipOpen;
		data.isInventoryTooltipOpenSaveData = isInventoryTooltipOpen;
		data.localizationLanguageSaveData = localizationLanguage;
		data.volumeMusicSaveData = volumeMusic;
		data.volumeEffectsSaveData = volumeEffects;

		data.isAdventurePendingSaveData = isAdventurePending;
		data.adventurePendingTierSaveData = adventurePendingTier;
		data.adventurePendingFloorSaveData = adventurePendingFloor;
		data.adventurePendingHealthCurrentSaveData = adventurePendingHealthCurrent;
		data.adventurePendingManaCurrentSaveData = adventurePendingManaCurrent;
		data.adventurePendingSkill1ReferenceIDSaveData = adventurePendingSkill1ReferenceID;
		data.adventurePendingSkill2ReferenceIDSaveData = adventurePendingSkill2ReferenceID;
		data.adventurePendingSkill3ReferenceIDSaveData = adventurePendingSkill3ReferenceID;
		data.adventurePendingKillsSaveData = adventurePendingKills;
		data.adventurePendingExperienceSaveData = adventurePendingExperience;
		data.adventurePendingGoldSaveData = adventurePendingGold;
		data.adventurePendingGemsSaveData = adventurePendingGems;
		data.adventurePendingArmorSaveData = adventurePendingArmor;
		data.adventurePendingSkill1CDSaveData = adventurePendingSkill1CD;
		data.adventurePendingSkill2CDSaveData = adventurePendingSkill2CD;
		data.adventurePendingSkill3CDSaveData = adventurePendingSkill3CD;
		data.adventurePendingHeroPowerCDSaveData = adventurePendingHeroPowerCD;

		data.tierFloorMaxSaveData = tierFloorMax;
		data.scoreFloorMaxSaveData = scoreFloorMax;
		// questStatus is stored under the name questCompletedSaveData.
		data.questCompletedSaveData = questStatus;
		data.newContentPopupShownSaveData = newContentPopupShown;
		data.adventureRunsCounterSaveData = adventureRunsCounter;
		data.journalPageSaveData = journalPage;
		data.endlessFloorMaxSaveData = endlessFloorMax;
		data.endlessRunsCountSaveData = endlessRunsCount;
		data.endlessScoreMaxSaveData = endlessScoreMax;

		data.coinsSaveData = coins;
		data.gemsSaveData = gems;

		binaryFormatter.Serialize(file, data);
		file.Close();
	}

	/// <summary>
	/// Without a save file every field keeps its current value, and InitializeData then decides
	/// from playerLVL whether to build a new profile. A file that fails to deserialize throws out
	/// of this method and so out of Awake.
	/// </summary>
	public void LoadData()
	{
		if (System.IO.File.Exists(Application.persistentDataPath + "/playerData.save"))
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Set before Deserialize, so type names read from the stream are resolved through
			// SaveDataBinder.
			binaryFormatter.Binder = new SaveDataBinder();
			// The stream is closed even when the save cannot be read.
			using System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/playerData.save", System.IO.FileMode.Open);
			PlayerAttributesData data = (PlayerAttributesData)binaryFormatter.Deserialize(file);
			file.Close();

			attributeStrength = data.attributeStrengthSaveData;
			attributeAgility = data.attributeAgilitySaveData;
			attributeIntellect = data.attributeIntellectSaveData;
			attributePoints = data.attributePointsSaveData;
			playerLVL = data.playerLVLSaveData;
			playerEXP = data.playerEXPSaveData;
			playerName = data.playerNameSaveData;
			playerReligionId = data.playerReligionIdSaveData;
			playerClassId = data.playerClassIdSaveData;
			playerGenderId = data.playerGenderIdSaveData;
			playerRaceId = data.playerRaceIdSaveData;
			isTutorialFinished = data.isTutorialFinishedSaveData;
			isTutorialTooltipsFinished = data.isTutorialTooltipFinishedSaveData;
			isEventTooltipOpen = data.isEventTooltipOpenSaveData;
			isSpellTooltipOpen = data.isSpellTooltipOpenSaveData;
			isSummaryTooltipOpen = data.isSummaryTooltipOpenSaveData;
			isInventoryTooltipOpen = data.isInventoryTooltipOpenSaveData;
			localizationLanguage = data.localizationLanguageSaveData;
			volumeMusic = data.volumeMusicSaveData;
			volumeEffects = data.volumeEffectsSaveData;

			isAdventurePending = data.isAdventurePendingSaveData;
			adventurePendingTier = data.adventurePendingTierSaveData;
			adventurePendingFloor = data.adventurePendingFloorSaveData;
			adventurePendingHealthCurrent = data.adventurePendingHealthCurrentSaveData;
			adventurePendingManaCurrent = data.adventurePendingManaCurrentSaveData;
			adventurePendingSkill1ReferenceID = data.adventurePendingSkill1ReferenceIDSaveData;
			adventurePendingSkill2ReferenceID = data.adventurePendingSkill2ReferenceIDSaveData;
			adventurePendingSkill3ReferenceID = data.adventurePendingSkill3ReferenceIDSaveData;
			adventurePendingKills = data.adventurePendingKillsSaveData;
			adventurePendingExperience = data.adventurePendingExperienceSaveData;
			adventurePendingGold = data.adventurePendingGoldSaveData;
			adventurePendingGems = data.adventurePendingGemsSaveData;
			adventurePendingArmor = data.adventurePendingArmorSaveData;
			adventurePendingSkill1CD = data.adventurePendingSkill1CDSaveData;
			adventurePendingSkill2CD = data.adventurePendingSkill2CDSaveData;
			adventurePendingSkill3CD = data.adventurePendingSkill3CDSaveData;
			adventurePendingHeroPowerCD = data.adventurePendingHeroPowerCDSaveData;

			// The saved arrays replace the field initializers, including their lengths.
			tierFloorMax = data.tierFloorMaxSaveData;
			scoreFloorMax = data.scoreFloorMaxSaveData;
			questStatus = data.questCompletedSaveData;
			newContentPopupShown = data.newContentPopupShownSaveData;
			adventureRunsCounter = data.adventureRunsCounterSaveData;
			journalPage = data.journalPageSaveData;
			endlessFloorMax = data.endlessFloorMaxSaveData;
			endlessScoreMax = data.endlessScoreMaxSaveData;
			endlessRunsCount = data.endlessRunsCountSaveData;

			coins = data.coinsSaveData;
			gems = data.gemsSaveData;
		}
	}

	//Only the save data type may be created when reading the save file
	private sealed class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Accepts only the exact full name of PlayerAttributesData and ignores assemblyName. Any
		/// other name raises SerializationException, which ends the load.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(PlayerAttributesData).FullName)
			{
				return typeof(PlayerAttributesData);
			}
			throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
		}
	}
}
