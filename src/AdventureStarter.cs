/*
 * Drives one adventure entry on the map and its page in the journal, holding its inspector-set UI
 * references, localization keys and gameplay settings for one tier. When the entry is clicked,
 * ConfigureCellsManager copies those settings and the current hero stats from GameManager into
 * CellsManager, and StartGame then builds a run from them. UpdateUITexts fills the journal page
 * from localized strings, saved progress numbers and gameManager.questStatus. HideQuest,
 * StartQuest, CompleteMainQuest and CompleteOptionalQuest move the map markers through locked,
 * unlocked and completed states, and all but HideQuest refresh the journal afterwards.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AdventureStarter : MonoBehaviour
{
    [Header("References to UI in journal: set up in inspector.")]
    public GameObject content;
    public TextMeshProUGUI textQuestHeader;
    public TextMeshProUGUI textQuestDescription;
    public TextMeshProUGUI textQuest0Name;
    public TextMeshProUGUI textQuest0Status;
    public TextMeshProUGUI textQuest0Summary;
    public TextMeshProUGUI textQuest1Name;
    public TextMeshProUGUI textQuest1Status;
    public TextMeshProUGUI textQuest1Summary;
    public TextMeshProUGUI textQuestItemName;
    public TextMeshProUGUI textQuestItemEffect;
    public TextMeshProUGUI textTotalProgress;
    public SpriteRenderer spriteRendererQuestItemEffectIcon1;
    public SpriteRenderer spriteRendererQuestItemEffectIcon2;
    public SpriteRenderer spriteRendererQuestItemCard;
    public Slider questProgressBarSlider;
    public SpriteRenderer quest0Highlight;
    public SpriteRenderer quest1Highlight;
    [Header("References to UI in map: set up in inspector.")]
    public CircleCollider2D mapQuestCollider;
    public GameObject mapQuestLock;
    public GameObject mapQuestStar0;
    public GameObject mapQuestStar0Full;
    public GameObject mapQuestStar1;
    public GameObject mapQuestStar1Full;
    public GameObject mapQuestPath;
    public GameObject mapQuestArtifact;

    [Header("Fill in lore info about quest here.")]
    [Multiline]
    public string questName;
    [Multiline]
    public string questDescription;
    public string quest0Name;
    public string quest1Name;
    public string quest0Summary;
    public string quest1Summary;
    public string stringArtifactName;
    [Multiline]
    public string stringArtifactEffect;
    public Sprite spriteQuestItemEffect1;
    public Sprite spriteQuestItemEffect2;
    public Sprite spriteQuestItemCard;

    [Header("Main references: set up in inspector.")]
    public CellsManager cellsManager;
    public GameManager gameManager;

    [Header("Fill in gameplay config info here.")]
    public int tier;
    /// <summary>
    /// Copied into cellsManager.currentFloor on every configure, so each run restarts at this
    /// floor.
    /// </summary>
    public int startingFloor;
    public Sprite[] cellBottomSprite;
    public Sprite cellTopSprite;
    public Material[] cellTopMaterials;
    public CellContentEnemyScriptableObject[] contentEnemies1;
    public CellContentEnemyScriptableObject[] contentEnemies2;
    public CellContentEnemyScriptableObject[] contentEnemies3;
    public CellContentEventScriptableObject[] contentEvents;
    public CellContentTrapScriptableObject[] contentTraps;
    public CellContentNoteScriptableObject[] contentNotes;
    public CellContentShrineScriptableObject[] contentShrines;
    public InventoryItemSkillScriptableObject[] contentSkills;
    public CellContentAreaEffectScriptableObject[] contentAreaEffects;
    /// <summary>
    /// Also sets the journal progress bar's maximum to bossFloor + 1.
    /// </summary>
    public int bossFloor;
    public int normalFloor;
    public int hardFloor;
    public CellContentEnemyScriptableObject bossReference;
    public int healthContentChance1;
    public int healthContentChance2;
    public int manaContentChance1;
    public int manaContentChance2;
    public int coinsContentChance1;
    public int coinsContentChance2;
    public int gemsContentChance1;
    public int gemsContentChance2;

    [Header("This data is picked from save files by game manager.")]
    public int bestFloor;
    public int bestScore;
    public int runsCount;

    //Misc
    void Start()
    {
        // Fills the journal once at scene start. Later progress reaches the UI through StartQuest,
        // CompleteMainQuest and CompleteOptionalQuest, which each call UpdateUITexts again.
        UpdateUITexts();
    }

    public void UpdateUITexts()
    {
        textQuestHeader.text = Assets.SimpleLocalization.LocalizationManager.Localize(questName);
        textQuestDescription.text = Assets.SimpleLocalization.LocalizationManager.Localize(questDescription);
        // Turns the two characters backslash and n in the localized text into real line breaks. It
        // runs after Localize, so it acts on the translated string.
        textQuestDescription.text = textQuestDescription.text.Replace("\\n", "\n");
        textQuest0Name.text = Assets.SimpleLocalization.LocalizationManager.Localize(quest0Name);
        textQuest1Name.text = Assets.SimpleLocalization.LocalizationManager.Localize(quest1Name);
        textQuest0Summary.text = Assets.SimpleLocalization.LocalizationManager.Localize(quest0Summary);
        textQuest1Summary.text = Assets.SimpleLocalization.LocalizationManager.Localize(quest1Summary);
        // Wraps the artifact name in a TextMesh Pro rich-text colour tag.
        textQuestItemName.text = "<color=#36b2ff>" + Assets.SimpleLocalization.LocalizationManager.Localize(stringArtifactName) + "</color>";
        textQuestItemEffect.text = Assets.SimpleLocalization.LocalizationManager.Localize(stringArtifactEffect);
        textQuestItemEffect.text = textQuestItemEffect.text.Replace("\\n", "\n");
        spriteRendererQuestItemCard.sprite = spriteQuestItemCard;
        spriteRendererQuestItemEffectIcon1.sprite = spriteQuestItemEffect1;
        spriteRendererQuestItemEffectIcon2.sprite = spriteQuestItemEffect2;
        // The progress key takes three arguments in this order: runs count, best floor, best
        // score.
        textTotalProgress.text = Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_progress", runsCount.ToString(), bestFloor.ToString(), bestScore.ToString());
        questProgressBarSlider.minValue = 0;
        // With bossFloor 10 the maximum is 11, so a bestFloor of 5 fills the bar to 5 of 11.
        questProgressBarSlider.maxValue = bossFloor + 1;
        questProgressBarSlider.value = bestFloor;
        // Status 1 means the main quest is in progress, 2 means the main quest is done and the
        // optional one in progress, and 3 means both are done. Only one branch can match. Any
        // other value, such as 0, leaves both status texts as they were.
        if (gameManager.questStatus[tier - 1] == 1)
        {
            textQuest0Status.text = "<color=#ffd323>" + Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_quest_main_state_progress") + " </color>";
            textQuest1Status.text = "<color=#ffd323>" + Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_quest_optional_state_progress") + "</color>";
        }
        if (gameManager.questStatus[tier - 1] == 2)
        {
            textQuest0Status.text = "<color=#1a9e51>" + Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_quest_main_state_completed") + "</color>";
            textQuest1Status.text = "<color=#ffd323>" + Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_quest_optional_state_progress") + "</color>";
        }
        if (gameManager.questStatus[tier - 1] == 3)
        {
            textQuest0Status.text = "<color=#1a9e51>" + Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_quest_main_state_completed") + "</color>";
            textQuest1Status.text = "<color=#1a9e51>" + Assets.SimpleLocalization.LocalizationManager.Localize("journal_common_quest_optional_state_completed") + "</color>";
        }
    }

    /// <summary>
    /// Unity calls this when the mouse button is released over this object's collider. HideQuest
    /// disables mapQuestCollider, and StartQuest enables it again.
    /// </summary>
    private void OnMouseUp()
    {
        // Configure comes first so CellsManager already holds this adventure's tier, content and
        // hero stats when StartGame generates the field.
        ConfigureCellsManager();
        StartGame();
    }

    public void ConfigureCellsManager()
    {
        //Configures cell manager using data set in inspector.
        cellsManager.tier = tier;
        // Floor, sprites, content pools and chances are overwritten on every call, so the last
        // adventure configured decides what CellsManager holds.
        cellsManager.currentFloor = startingFloor;
        cellsManager.cellBottomSprite = cellBottomSprite;
        cellsManager.cellTopSprite = cellTopSprite;
        cellsManager.cellTopMaterials = cellTopMaterials;
        // Arrays are reference types, so CellsManager gets the same array objects as this
        // component, not copies.
        cellsManager.contentEnemies1 = contentEnemies1;
        cellsManager.contentEnemies2 = contentEnemies2;
        cellsManager.contentEnemies3 = contentEnemies3;
        cellsManager.contentEvents = contentEvents;
        cellsManager.contentTraps = contentTraps;
        cellsManager.contentNotes = contentNotes;
        cellsManager.contentShrines = contentShrines;
        cellsManager.contentSkills = contentSkills;
        cellsManager.contentAreaEffects = contentAreaEffects;
        cellsManager.bossFloor = bossFloor;
        cellsManager.normalFloor = normalFloor;
        cellsManager.hardFloor = hardFloor;
        cellsManager.bossReference = bossReference;
        cellsManager.healthContentChance1 = healthContentChance1;
        cellsManager.healthContentChance2 = healthContentChance2;
        cellsManager.manaContentChance1 = manaContentChance1;
        cellsManager.manaContentChance2 = manaContentChance2;
        cellsManager.coinsContentChance1 = coinsContentChance1;
        cellsManager.coinsContentChance2 = coinsContentChance2;
        cellsManager.gemsContentChance1 = gemsContentChance1;
        cellsManager.gemsContentChance2 = gemsContentChance2;
        //Passes data about current hero from game manager to cells manager.
        cellsManager.playerName = gameManager.playerName;
        cellsManager.playerHP = gameManager.playerHP;
        cellsManager.playerHPCurrent = gameManager.playerHP;
        cellsManager.playerHPRecovery = gameManager.playerHPRecovery;
        cellsManager.playerEvasion = gameManager.playerEvasion;
        cellsManager.playerATKMin = gameManager.playerATKMin;
        cellsManager.playerATKMax = gameManager.playerATKMax;
        cellsManager.playerCriticalChance = gameManager.playerCriticalChance;
        cellsManager.playerCriticalDamage = gameManager.playerCriticalDamage;
        cellsManager.playerMana = gameManager.playerMana;
        cellsManager.playerManaCurrent = gameManager.playerMana;
        cellsManager.playerSpellpower = gameManager.playerSpellpower;
        cellsManager.playerLuck = gameManager.playerLuck;
        //Start music theme for selected adventure tier.
        cellsManager.StartPlayingCorrectMusicTheme(tier);
    }

    public void StartGame()
    {
        //Adventure already started.
        if (!gameManager.isAdventurePending)
        {
            cellsManager.ShowFade();
            cellsManager.HideSummaryScreen();
            gameManager.IncrementAdventureRunsCounter(tier);
        }
        //Generate cells field with cells content.
        cellsManager.GenerateCellsField();
        //Generate player skills from inventory skills list, apply and reset priority flags.
        cellsManager.CreateSkillcards();
        // Skill cards are created before ResetSkills, so the reset acts on the new cards.
        cellsManager.ResetSkills();
        cellsManager.UpdateCurtains();
        //Show settings button.
        cellsManager.settingsPopupLite.ShowSettingsButton();
    }

    /// <summary>
    /// Puts the adventure in its locked state. The journal content is deactivated and the collider
    /// disabled, so the entry cannot be clicked.
    /// </summary>
    public void HideQuest()
    {
        //Hides adventure from map.
        //Disable main gameobject with all UI.
        content.gameObject.SetActive(false);
        //Disable collider.
        mapQuestCollider.enabled = false;
        //Show closed lock.
        mapQuestLock.SetActive(true);
        //Disable stars.
        mapQuestStar0.SetActive(false);
        mapQuestStar1.SetActive(false);
        //Hide path.
        if (mapQuestPath != null)
        {
            mapQuestPath.SetActive(false);
        }
        //Hide artifact.
        mapQuestArtifact.SetActive(false);
    }

    public void StartQuest()
    {
        //Unlocks adventure from map.
        //Enable main gameobject with all UI.
        content.gameObject.SetActive(true);
        //Disable light
        spriteRendererQuestItemCard.color = new Color32(82, 82, 82, 255);
        quest0Highlight.enabled = false;
        quest1Highlight.enabled = false;
        //Enable collider.
        mapQuestCollider.enabled = true;
        //Show open lock.
        mapQuestLock.SetActive(false);
        //Show empty stars.
        mapQuestStar0.SetActive(true);
        mapQuestStar0Full.SetActive(false);
        mapQuestStar1.SetActive(true);
        mapQuestStar1Full.SetActive(false);
        //Hide artifact.
        mapQuestArtifact.SetActive(false);
        // Refreshes the journal so the status texts follow the current questStatus.
        UpdateUITexts();
    }

    /// <summary>
    /// Only adds to the unlocked state: it turns on the main highlight, the first filled star and
    /// the path, and leaves the lock, the collider and the artifact as they are.
    /// </summary>
    public void CompleteMainQuest()
    {
        //Unlock main quest to representation on map.
        //Enable main gameobject with all UI.
        content.gameObject.SetActive(true);
        quest0Highlight.enabled = true;
        mapQuestStar0Full.SetActive(true);
        //Show path.
        if (mapQuestPath != null)
        {
            mapQuestPath.SetActive(true);
        }
        UpdateUITexts();
    }

    public void CompleteOptionalQuest()
    {
        //Unlock optional quest to representation on map.
        //Highlight artifact.
        spriteRendererQuestItemCard.color = new Color32(255, 255, 255, 255);
        quest1Highlight.enabled = true;
        //Enable stars.
        mapQuestStar1Full.SetActive(true);
        //Show artifact.
        mapQuestArtifact.SetActive(true);
        // Unlike StartQuest and CompleteMainQuest, this method does not activate content, so it
        // relies on the journal page already being active.
        UpdateUITexts();
    }
}
