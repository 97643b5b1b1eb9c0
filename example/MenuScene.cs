/*
 * Builds the menu side of the scene from code: it creates each GameObject, attaches the game's
 * components and fills their inspector fields with blank art and the loaded data. CreateManagers
 * runs first and makes the camera, the manager objects, the three inventories and the Metagame
 * root with its Popups holder. Build then gives the SceneContext to a MenuBuilder, which finds
 * that holder by name, builds the pages and popups and wires the buttons to their handlers.
 * SceneContext carries these objects between the two steps, so Build needs the adventure-side
 * fields it reads to be set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

// The menu's part of what the two scene builders share.
public partial class SceneContext
{
	/// <summary>
	/// Root of the menu objects; MenuBuilder parents its pages, map, hero and journal under it, and
	/// GameManager receives it as Metagame.
	/// </summary>
	public GameObject metagame;
	/// <summary>
	/// Added in CreateManagers and then filled with UI and references by MenuBuilder, which reads
	/// it into its gm field.
	/// </summary>
	public GameManager gameManager;
	/// <summary>
	/// Holds allItems plus fifteen tier lists, filled by FillItemDatabase from ctx.items before any
	/// MenuBuilder step runs.
	/// </summary>
	public InventoryItemDatabase itemDatabase;
	/// <summary>
	/// Its allSkills is a new list copied from ctx.spells, so it keeps the order of the loaded
	/// skills.
	/// </summary>
	public InventoryItemSkillDatabase skillDatabase;
	/// <summary>
	/// Created empty in CreateManagers; BuildTasks later gives it its arrays, displays and
	/// references.
	/// </summary>
	public TasksManager tasksManager;
	/// <summary>
	/// Shares its five one-shot sources and its blank clips with every component given this
	/// reference.
	/// </summary>
	public SoundManager soundManager;
	/// <summary>
	/// Its chests and chestDisplays lists are created in BuildChests, one entry per slot.
	/// </summary>
	public ChestsManager chestsManager;
	/// <summary>
	/// Made before any other object, on the object tagged MainCamera; CameraControl is added to the
	/// same object later.
	/// </summary>
	public Camera mainCamera;
	/// <summary>
	/// Sits on the camera object and is handed to each CursorHoverChecker that HoverCursor adds.
	/// </summary>
	public CursorManager cursorManager;
	// 0 Weapon, 1 Armor, 2 Helmet: GameManager.inventories[1] is the body slot.
	public Inventory[] inventories;
	/// <summary>
	/// Its object holds the language popup; BuildChoosePopups adds the panel and two language
	/// buttons under it.
	/// </summary>
	public LocalizationController localizationController;
	/// <summary>
	/// The component lives under Popups, while the settings page it drives is a separate bottom-bar
	/// panel built in BuildSettings.
	/// </summary>
	public SettingsPopup settingsPopup;
	/// <summary>
	/// Its object starts inactive, so it stays hidden until something activates it.
	/// </summary>
	public TutorialTooltipPopup tutorialTooltipPopup;
	/// <summary>
	/// Given a panel, a popup toggle and its class cards in BuildTutorialPopups.
	/// </summary>
	public TutorialNewContentPopup tutorialNewContentPopup;
	/// <summary>
	/// Set to the same array as the journal's and GameManager's allAdventureStarters, so all three
	/// see the same five starters in map order.
	/// </summary>
	public AdventureStarter[] adventureStarters;
}

// Builds the menu ("metagame") part of the scene: the managers, the hero and character page, the map
// and journal, tasks, chests, the three inventories, every popup and tab, settings and language.
public static class MenuScene
{
	// Sizes the code indexes: a smaller array throws.
	const int TaskCount = 55;
	/// <summary>
	/// Number of chest slots: BuildChests adds this many Chest entries and ChestDisplays, with
	/// display ids 1 to ChestSlots.
	/// </summary>
	const int ChestSlots = 4;
	/// <summary>
	/// Length of SoundManager.oneShotClipsBase; every entry gets a blank AudioClip so none is null.
	/// </summary>
	const int SoundCount = 95;
	/// <summary>
	/// Size of the one-shot AudioSource pool, each source on its own child object.
	/// </summary>
	const int SoundSources = 5;
	/// <summary>
	/// Length of each statsIcons and statsIconsSprites array on cards and the item popups, so both
	/// arrays of a card line up.
	/// </summary>
	const int StatsIcons = 9;
	// The three paid actions of the hero page cost this many gems; GameManager.UpdateTexts enables
	// them from the same amount.
	const int PaidActionPrice = 5;

	/// <summary>
	/// This order sets the index of each inventory everywhere: ctx.inventories, the hero skins, the
	/// inventory tabs, ctx.spellCards[i] and the weapon, armor and helmet slots of each
	/// ChestDisplay.
	/// </summary>
	static readonly string[] inventoryTypes = { "Weapon", "Armor", "Helmet" };

	/// <summary>
	/// The managers and the objects the adventure side references (GameManager, tasks, sound,
	/// chests, camera and cursor, inventories, settings and tutorial popups).
	/// </summary>
	public static void CreateManagers(SceneContext ctx)
	{
		// ctx.root must exist before this call; every object made here ends up under it.
		Transform root = ctx.root.transform;

		// The camera comes first so that Camera.main is there for every Awake.
		GameObject cameraObject = Child(root, "Main Camera");
		cameraObject.tag = "MainCamera";
		// New objects sit at z 0, so a camera at z -10 looking along +z has them in front of it.
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		ctx.mainCamera = cameraObject.AddComponent<Camera>();
		ctx.mainCamera.orthographicSize = 5.4f;
		ctx.cursorManager = cameraObject.AddComponent<CursorManager>();
		// One blank 1×1 texture per entry, so none of the five cursor textures is null.
		ctx.cursorManager.cursorTextures = new Texture2D[5];
		for (int i = 0; i < 5; i++)
		{
			ctx.cursorManager.cursorTextures[i] = new Texture2D(1, 1);
		}

		Transform managers = Child(root, "Managers").transform;

		GameObject gameManagerObject = Child(managers, "GameManager");
		// GameManager and both databases share one object, so GetComponent on any of them finds
		// the others.
		ctx.gameManager = gameManagerObject.AddComponent<GameManager>();
		ctx.itemDatabase = gameManagerObject.AddComponent<InventoryItemDatabase>();
		ctx.skillDatabase = gameManagerObject.AddComponent<InventoryItemSkillDatabase>();
		// Runs here, before MenuBuilder, so that chest displays, identified popups and GameManager
		// find a filled database.
		FillItemDatabase(ctx.itemDatabase, ctx.items);
		// A copy of the list: adding to or removing from allSkills leaves ctx.spells unchanged.
		ctx.skillDatabase.allSkills = new List<InventoryItemSkillScriptableObject>(ctx.spells);

		ctx.tasksManager = Child(managers, "TasksManager").AddComponent<TasksManager>();

		GameObject soundObject = Child(managers, "SoundManager");
		ctx.soundManager = soundObject.AddComponent<SoundManager>();
		// Every volume setter reached through SoundManager works on this mixer.
		ctx.soundManager.masterMixer = new AudioMixer();
		ctx.soundManager.oneShotClipsBase = new AudioClip[SoundCount];
		for (int i = 0; i < SoundCount; i++)
		{
			ctx.soundManager.oneShotClipsBase[i] = new AudioClip();
		}
		ctx.soundManager.oneShotAudioSourcePool = new AudioSource[SoundSources];
		for (int i = 0; i < SoundSources; i++)
		{
			// Each pooled source is a separate child named "One Shot Source 0" to "One Shot Source
			// 4".
			ctx.soundManager.oneShotAudioSourcePool[i] = Child(soundObject.transform, "One Shot Source " + i).AddComponent<AudioSource>();
		}
		// The pool's cursor starts at the first source.
		ctx.soundManager.nextOneShotAudioSource = ctx.soundManager.oneShotAudioSourcePool[0];

		ctx.chestsManager = Child(managers, "ChestsManager").AddComponent<ChestsManager>();

		// Found by name from every inventory card (InventoryItemDisplayButton.Start), so these stay
		// active and outside the menu root that ShowGameplay hides.
		ctx.inventories = new Inventory[3];
		for (int i = 0; i < 3; i++)
		{
			// With the names from inventoryTypes these become "Inventory Manager Weapon",
			// "Inventory Manager Armor" and "Inventory Manager Helmet", the names the cards look
			// up.
			ctx.inventories[i] = Child(managers, "Inventory Manager " + inventoryTypes[i]).AddComponent<Inventory>();
			// BuildItemInfoPopup and BuildEnchantPopup name their popups after this value, for
			// example "Weapon Item Info Popup".
			ctx.inventories[i].inventoryName = inventoryTypes[i];
		}

		// Created after the managers, so the managers and inventories are its siblings under the
		// root and not its children.
		ctx.metagame = Child(root, "Metagame");
		// MenuBuilder's constructor finds this holder by the name "Popups", so the two names must
		// match.
		Transform popups = Child(ctx.metagame.transform, "Popups").transform;
		ctx.localizationController = Child(popups, "Localization Popup").AddComponent<LocalizationController>();
		ctx.settingsPopup = Child(popups, "Settings Popup").AddComponent<SettingsPopup>();
		// Its panel and popup toggle are added later, in BuildTutorialPopups.
		ctx.tutorialNewContentPopup = Child(popups, "New Content Popup").AddComponent<TutorialNewContentPopup>();
		// Shown by its Prime only, once per save.
		GameObject tutorialTooltipObject = Child(popups, "Tutorial Tooltip Popup");
		// Deactivated before the component is added, so Unity postpones that component's Awake
		// until the object is first activated.
		tutorialTooltipObject.SetActive(false);
		ctx.tutorialTooltipPopup = tutorialTooltipObject.AddComponent<TutorialTooltipPopup>();
	}

	/// <summary>
	/// Everything else of the menu, and every reference, now that the adventure side has made its
	/// managers too.
	/// </summary>
	public static void Build(SceneContext ctx)
	{
		// All state of the build lives in the MenuBuilder instance; nothing of it is kept once
		// Build returns.
		new MenuBuilder(ctx).Build();
	}

	/// <summary>
	/// Puts each item into the tier list of its type: itemTier 1 to 5 maps to index 0 to 4, so an
	/// Armor of itemTier 3 lands in Tier3Armors. A tier outside 1 to 5 throws
	/// IndexOutOfRangeException, and an item of any other type is only in allItems.
	/// </summary>
	static void FillItemDatabase(InventoryItemDatabase database, List<InventoryItemScriptableObject> items)
	{
		database.allItems = new List<InventoryItemScriptableObject>(items);
		// These arrays hold the database's own list objects, so adding to weapons[i] fills the
		// database directly; the tier lists must already be non-null.
		List<InventoryItemScriptableObject>[] weapons = { database.Tier1Weapons, database.Tier2Weapons, database.Tier3Weapons, database.Tier4Weapons, database.Tier5Weapons };
		List<InventoryItemScriptableObject>[] armors = { database.Tier1Armors, database.Tier2Armors, database.Tier3Armors, database.Tier4Armors, database.Tier5Armors };
		List<InventoryItemScriptableObject>[] helmets = { database.Tier1Helmets, database.Tier2Helmets, database.Tier3Helmets, database.Tier4Helmets, database.Tier5Helmets };
		for (int i = 0; i < items.Count; i++)
		{
			int tierIndex = items[i].itemTier - 1;
			if (items[i].itemType == InventoryItemScriptableObject.Type.Weapon)
			{
				weapons[tierIndex].Add(items[i]);
			}
			if (items[i].itemType == InventoryItemScriptableObject.Type.Armor)
			{
				armors[tierIndex].Add(items[i]);
			}
			if (items[i].itemType == InventoryItemScriptableObject.Type.Helmet)
			{
				helmets[tierIndex].Add(items[i]);
			}
		}
	}

	// Small makers for the scene's objects.

	internal static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false the child takes its parent's space at local origin, with
		// identity rotation and unit scale.
		go.transform.SetParent(parent, false);
		return go;
	}

	internal static T Child<T>(Transform parent, string name) where T : Component
	{
		// Creates the object and returns only the added component; the object is reached through
		// its gameObject.
		return Child(parent, name).AddComponent<T>();
	}

	internal static TextMeshProUGUI NewText(Transform parent, string name)
	{
		// A text with no localization component; its owner sets the text at run time.
		return Child<TextMeshProUGUI>(parent, name);
	}

	// A static text whose content is a localization key.
	internal static TextMeshProUGUI NewLabel(Transform parent, string name, string key)
	{
		TextMeshProUGUI text = NewText(parent, name);
		// The key is stored on a LocalizedTextMeshPro next to the text, which fills the text from
		// it.
		text.gameObject.AddComponent<LocalizedTextMeshPro>().LocalizationKey = key;
		return text;
	}

	internal static Image NewImage(Transform parent, string name)
	{
		Image image = Child<Image>(parent, name);
		// A blank sprite stands in for art so the image's sprite is not null.
		image.sprite = new Sprite();
		return image;
	}

	internal static SpriteRenderer NewSprite(Transform parent, string name)
	{
		SpriteRenderer spriteRenderer = Child<SpriteRenderer>(parent, name);
		// As in NewImage, the renderer gets a blank sprite.
		spriteRenderer.sprite = new Sprite();
		return spriteRenderer;
	}

	// A UI button with its image and, when a key is given, a localized caption.
	internal static Button NewButton(Transform parent, string name, string captionKey)
	{
		GameObject go = Child(parent, name);
		// The Image is added first, so the button has a graphic on its object.
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		// A null key gives a button without a caption; spell options, claim buttons and the out
		// overload rely on this.
		if (captionKey != null)
		{
			NewLabel(go.transform, "Caption", captionKey);
		}
		return button;
	}

	internal static Button NewButton(Transform parent, string name, string captionKey, System.Action call)
	{
		Button button = NewButton(parent, name, captionKey);
		// Added after creation, so this call runs after any listener already on the button.
		button.onClick.AddListener(call);
		return button;
	}

	// A UI button whose caption is the returned text (the code recolours it).
	internal static Button NewButton(Transform parent, string name, string captionKey, out TextMeshProUGUI caption)
	{
		// Passing null here keeps a single child named Caption, the one whose text is returned.
		Button button = NewButton(parent, name, null);
		caption = NewLabel(button.transform, "Caption", captionKey);
		return button;
	}

	internal static Slider NewSlider(Transform parent, string name)
	{
		return Child<Slider>(parent, name);
	}

	// A volume slider of a settings popup: 0 to 100, showing its value and setting the mixer.
	internal static Slider NewVolumeSlider(Transform parent, string name, System.Action<float> showValue, System.Action<float> setVolume)
	{
		Slider slider = NewSlider(parent, name);
		// The bounds are fixed at 0 and 100, so setVolume receives values in that range.
		slider.minValue = 0f;
		slider.maxValue = 100f;
		// The two listeners run in the order added: the value text is updated before the mixer.
		slider.onValueChanged.AddListener(showValue);
		slider.onValueChanged.AddListener(setVolume);
		return slider;
	}

	// A world object that takes mouse clicks (OnMouse... handlers need a 2D collider).
	internal static GameObject NewClickable(Transform parent, string name)
	{
		GameObject go = Child(parent, name);
		// The sprite is set before the collider is added.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite();
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	internal static Sprite[] NewSprites(int count)
	{
		// Every entry gets its own blank sprite; a count of 0 gives an empty array.
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = new Sprite();
		}
		return sprites;
	}

	// A popup toggle on holder that shows and hides panel (closed at start).
	internal static OpenCloseUIPopups NewPopup(GameObject holder, GameObject panel)
	{
		// The toggle sits on holder while the panel it shows may be elsewhere: BottomPage puts it
		// on the bar button and its panel under the menu.
		OpenCloseUIPopups popup = holder.AddComponent<OpenCloseUIPopups>();
		popup.thisPopup = panel;
		// The three lists start empty rather than null; BuildBottomBar and BuildInventories later
		// replace otherPopups.
		popup.otherPopups = new OpenCloseUIPopups[0];
		popup.objectsToHideOnOpen = new GameObject[0];
		popup.objectsToShowOnClose = new GameObject[0];
		// Hidden here, so every popup made through this helper starts closed.
		panel.SetActive(false);
		return popup;
	}

	// The close button of a popup (a UI button calling CloseUIPopupButton.ClosePopup).
	internal static Button NewCloseButton(Transform parent, OpenCloseUIPopups popup, string captionKey)
	{
		Button button = NewButton(parent, "Close Button", captionKey);
		CloseUIPopupButton close = button.gameObject.AddComponent<CloseUIPopupButton>();
		// The close component is told which toggle to close before the click listener that calls
		// it is added.
		close.thisPopup = popup;
		button.onClick.AddListener(close.ClosePopup);
		return button;
	}

	internal static void HoverCursor(GameObject go, string tag, CursorManager cursorManager)
	{
		// Unity throws when a tag is not defined in the project, so "hand", "sword" and
		// "magnifier" must exist there.
		go.tag = tag;
		// Every hover checker shares the single CursorManager on the camera.
		go.AddComponent<CursorHoverChecker>().cursorManager = cursorManager;
	}

	/// <summary>
	/// Holds what the parts of the menu share while they are built.
	/// </summary>
	class MenuBuilder
	{
		/// <summary>
		/// The scene context, read for the managers and data made before Build.
		/// </summary>
		SceneContext ctx;
		/// <summary>
		/// Short for ctx.gameManager; most steps write its UI fields.
		/// </summary>
		GameManager gm;
		/// <summary>
		/// ctx.metagame's transform, the parent of the pages and world objects built here.
		/// </summary>
		Transform menu;
		/// <summary>
		/// The "Popups" holder made in CreateManagers, parent of the choose, item and chest popups.
		/// </summary>
		Transform popups;

		/// <summary>
		/// Created under the root and not the menu, so it is not hidden with the menu root;
		/// GameManager gets it as UICore.
		/// </summary>
		GameObject uiCore;
		/// <summary>
		/// Parent of the chest slots; shown by the last FTUE accept.
		/// </summary>
		GameObject uiChests;
		/// <summary>
		/// Holds the five bottom-bar buttons and is shown by the last FTUE accept.
		/// </summary>
		GameObject uiBottomBar;

		// Bottom bar pages.
		OpenCloseUIPopups heroPage;
		OpenCloseUIPopups inventoryPage;
		OpenCloseUIPopups journalPage;
		OpenCloseUIPopups tasksPage;
		OpenCloseUIPopups settingsPage;
		/// <summary>
		/// Shared by the inventory button and every ChestDisplay, which all point to this one
		/// object.
		/// </summary>
		GameObject newItemNotify;

		OpenCloseUIPopups localizationPopup;
		OpenCloseUIPopups lookPopup;
		OpenCloseUIPopups religionPopup;
		OpenCloseUIPopups classPopup;
		/// <summary>
		/// Opened through OpenLookPopup both in the first-time flow and from the hero page.
		/// </summary>
		LookChoosePopup lookChoosePopup;
		ReligionOpenCorrectTab religionOpenCorrectTab;
		ClassOpenCorrectTab classOpenCorrectTab;
		/// <summary>
		/// Indexed by class id 0 to 5; BuildManagers hands entries 2 to 5 to GameManager.
		/// </summary>
		ClassChoose[] classChooses = new ClassChoose[6];

		/// <summary>
		/// Must exist before BuildBottomBar and BuildHeroPage, whose listeners call it.
		/// </summary>
		CompleteTutorialTask tutorialTasks;
		/// <summary>
		/// Set in BuildChests before the chest slots are built, since each slot's open button calls
		/// its Prime.
		/// </summary>
		UnidentifiedItemPopup unidentifiedItemPopup;
		OpenCloseUIPopups unidentifiedPopup;
		/// <summary>
		/// Set before the map markers are built, since each marker's opener keeps this reference.
		/// </summary>
		OpenClosePages journal;

		public MenuBuilder(SceneContext ctx)
		{
			this.ctx = ctx;
			gm = ctx.gameManager;
			menu = ctx.metagame.transform;
			// Transform.Find returns null when no direct child has this name, so CreateManagers
			// must have run on the same context.
			popups = menu.Find("Popups");
		}

		public void Build()
		{
			GameObject artDesktop = Child(menu, "Art Desktop");
			// Kept inactive; only its reference is handed to AppLaunch.
			artDesktop.SetActive(false);
			// AppLaunch sits under the root, so it stays active when the menu root is hidden.
			Child(ctx.root.transform, "AppLaunch").AddComponent<AppLaunch>().artDesktop = artDesktop;

			BuildCamera();

			// The top bar stays on screen in adventures too (gold and experience change there).
			uiCore = Child(ctx.root.transform, "UICore");
			// Both sit under the menu, so they are hidden with it.
			uiChests = Child(menu, "UIChests");
			uiBottomBar = Child(menu, "UIBottomBar");

			// Advances the tasks that the scene's own steps complete (CompleteAnyTask uses value).
			tutorialTasks = Child(menu, "Tutorial Tasks").AddComponent<CompleteTutorialTask>();
			tutorialTasks.tasksManager = ctx.tasksManager;
			// The amount each CompleteAnyTask call of this component adds.
			tutorialTasks.value = 1;

			// The order matters: the bottom bar makes the pages the other steps fill; the choose
			// popups come before the hero page and settings, which open them; inventories must
			// follow the bottom bar, whose otherPopups they extend.
			BuildBottomBar();
			BuildHud();
			BuildHero();
			BuildChoosePopups();
			BuildHeroPage();
			BuildInventories();
			BuildChests();
			BuildTasks();
			BuildJournalAndMap();
			BuildSettings();
			BuildTutorialPopups();
			BuildManagers();
		}

		void BuildCamera()
		{
			// Added to the camera made in CreateManagers, next to the CursorManager.
			CameraControl cameraControl = ctx.mainCamera.gameObject.AddComponent<CameraControl>();
			cameraControl.mainCamera = ctx.mainCamera;
			// The map is wider than the screen: the camera drags between these.
			cameraControl.leftBorderX = 0f;
			// The camera is held between x 0 and x 10.
			cameraControl.rightBorderX = 10f;
			cameraControl.cameraMenuY = 0f;
			cameraControl.cameraFightY = 0f;
		}

		// One bottom-bar button with its page: the button toggles the page and plays its sound.
		OpenCloseUIPopups BottomPage(string name, string captionKey, int soundOpen, int soundClose, out Transform page)
		{
			// The button is a UI button under the bar, named for example "Button Hero".
			Button button = NewButton(uiBottomBar.transform, "Button " + name, captionKey);
			button.gameObject.AddComponent<CursorEventTrigger>();
			// The panel goes under the menu and not under the button, so hiding the bar leaves the
			// panel's own state alone.
			GameObject panel = Child(menu, name + " Page");
			page = panel.transform;
			OpenCloseUIPopups popup = NewPopup(button.gameObject, panel);
			// Inactive at first, so no bar button starts selected.
			GameObject highlight = Child(button.transform, "Selected Highlight");
			highlight.SetActive(false);
			popup.thisPopupSelectedHighlight = highlight;
			BottomButtonsSoundChecker sound = button.gameObject.AddComponent<BottomButtonsSoundChecker>();
			sound.soundManager = ctx.soundManager;
			sound.bottomButtonReference = popup;
			// The sound numbers are passed through unchanged; BuildBottomBar gives the journal its
			// own pair.
			sound.soundNumberOpen = soundOpen;
			sound.soundNumberClose = soundClose;
			// The sound reads the new state, so it plays after the toggle.
			button.onClick.AddListener(popup.OpenCloseUIPopup);
			button.onClick.AddListener(sound.PlayBottomButtonSound);
			return popup;
		}

		void BuildBottomBar()
		{
			Transform heroPanel;
			Transform inventoryPanel;
			Transform journalPanel;
			Transform tasksPanel;
			Transform settingsPanel;
			// Each call returns the toggle and gives its panel through the out parameter; the
			// panels are not used further here because later steps reach them through thisPopup.
			heroPage = BottomPage("Hero", "menu_tab_hero", 10, 10, out heroPanel);
			inventoryPage = BottomPage("Inventory", "menu_tab_inventory", 10, 10, out inventoryPanel);
			journalPage = BottomPage("Journal", "menu_tab_journal", 83, 83, out journalPanel);
			tasksPage = BottomPage("Tasks", "menu_tab_tasks", 10, 10, out tasksPanel);
			settingsPage = BottomPage("Settings", "menu_tab_settings", 10, 10, out settingsPanel);

			// One page at a time.
			OpenCloseUIPopups[] pages = { heroPage, inventoryPage, journalPage, tasksPage, settingsPage };
			// Each page gets the other four as otherPopups; heroPage, for example, gets inventory,
			// journal, tasks and settings.
			for (int i = 0; i < pages.Length; i++)
			{
				List<OpenCloseUIPopups> others = new List<OpenCloseUIPopups>(pages);
				others.RemoveAt(i);
				pages[i].otherPopups = others.ToArray();
			}

			// A new item from a chest marks the inventory button until it is opened.
			newItemNotify = Child(inventoryPage.transform, "New Item Notify");
			newItemNotify.SetActive(false);
			inventoryPage.thisPopupNotify = newItemNotify;

			// Opening a page for the first time is a tutorial task.
			journalPage.GetComponent<Button>().onClick.AddListener(() => tutorialTasks.CompleteAnyTask(2));
			heroPage.GetComponent<Button>().onClick.AddListener(() => tutorialTasks.CompleteAnyTask(3));
			inventoryPage.GetComponent<Button>().onClick.AddListener(() => tutorialTasks.CompleteAnyTask(4));
		}

		// Top bar: the hero's level, experience, wealth and stats.
		void BuildHud()
		{
			// The top bar sits under uiCore, outside the menu root.
			Transform hud = Child(uiCore.transform, "Top Bar").transform;
			// Each text and slider is handed to GameManager, which fills them itself; none has a
			// localization key.
			gm.textPlayerLevel = NewText(hud, "Level");
			gm.textPlayerExperience = NewText(hud, "Experience");
			gm.experienceBarSlider = NewSlider(hud, "Experience Bar");
			gm.textPlayerGold = NewText(hud, "Gold");
			gm.textPlayerGems = NewText(hud, "Gems");
			gm.textPlayerHealth = NewText(hud, "Health");
			gm.healthBarSlider = NewSlider(hud, "Health Bar");
			gm.textPlayerMana = NewText(hud, "Mana");
			gm.manaBarSlider = NewSlider(hud, "Mana Bar");
			gm.textPlayerAttack = NewText(hud, "Attack");
		}

		// The hero figure: body by gender and race, eyes, underwear, shadow and worn item skins.
		void BuildHero()
		{
			// The hero figure is a world object under the menu.
			Transform hero = Child(menu, "Hero").transform;
			gm.playerBodySpriteRenderer = NewSprite(hero, "Body");
			// Three blank entries per gender, the same count as the race buttons of the look
			// popup.
			gm.playerMaleSpriteReferences = NewSprites(3);
			gm.playerFemaleSpriteReferences = NewSprites(3);
			// Unlike Body, the underwear renderer gets no sprite here; it comes from
			// underwearSprites.
			gm.underwearSpriteRenderer = Child<SpriteRenderer>(hero, "Underwear");
			gm.underwearSprites = NewSprites(3);
			gm.eyesAnimator = Child<Animator>(hero, "Eyes");
			// Each entry is a blank controller, so neither array has null entries.
			gm.eyesMaleAnimatorReferences = new RuntimeAnimatorController[3];
			gm.eyesFemaleAnimatorReferences = new RuntimeAnimatorController[3];
			for (int i = 0; i < 3; i++)
			{
				gm.eyesMaleAnimatorReferences[i] = new RuntimeAnimatorController();
				gm.eyesFemaleAnimatorReferences[i] = new RuntimeAnimatorController();
			}
			// Index 0 is the male shadow and 1 the female one, as the object names show.
			gm.playerShadowSprites = new GameObject[2];
			gm.playerShadowSprites[0] = NewSprite(hero, "Shadow Male").gameObject;
			gm.playerShadowSprites[1] = NewSprite(hero, "Shadow Female").gameObject;
			for (int i = 0; i < 3; i++)
			{
				// Each inventory draws its worn item on the hero through its own renderer, in
				// inventoryTypes order.
				ctx.inventories[i].itemSkinAdventure = Child<SpriteRenderer>(hero, "Skin " + inventoryTypes[i]);
			}
		}

		// The first-time flow's chain of popups: language, look, religion, class. Each has a plain
		// accept button and an FTUE one that leads to the next step (GameManager shows one of them).
		void BuildChoosePopups()
		{
			// Language.
			GameObject localizationObject = ctx.localizationController.gameObject;
			// The panel goes under the localization controller's own object, which already sits
			// under Popups.
			GameObject localizationPanel = Child(localizationObject.transform, "Panel");
			localizationPopup = NewPopup(localizationObject, localizationPanel);
			NewLabel(localizationPanel.transform, "Header", "menu_language_header");
			LocalizationController controller = ctx.localizationController;
			controller.gameManager = gm;
			controller.settingsPopup = ctx.settingsPopup;
			// Index 0 is the English button's highlight and 1 the Russian one's, matching the
			// order of the buttons below.
			controller.localizationHighlight = new SpriteRenderer[2];
			// The lambda passes the language name to SetLocalization.
			Button english = NewButton(localizationPanel.transform, "Button English", "menu_language_english", () => controller.SetLocalization("English"));
			controller.localizationHighlight[0] = NewSprite(english.transform, "Highlight");
			Button russian = NewButton(localizationPanel.transform, "Button Russian", "menu_language_russian", () => controller.SetLocalization("Russian"));
			controller.localizationHighlight[1] = NewSprite(russian.transform, "Highlight");

			// Look.
			GameObject lookObject = Child(popups, "Look Popup");
			GameObject lookPanel = Child(lookObject.transform, "Panel");
			lookPopup = NewPopup(lookObject, lookPanel);
			NewLabel(lookPanel.transform, "Header", "menu_look_header");
			lookChoosePopup = lookObject.AddComponent<LookChoosePopup>();
			lookChoosePopup.gameManager = gm;
			lookChoosePopup.inventories = ctx.inventories;
			// One highlight per gender button, in button order.
			lookChoosePopup.genderHighligh = new SpriteRenderer[2];
			for (int i = 0; i < 2; i++)
			{
				// The copy gives each lambda its own id; capturing the loop variable would send 2
				// from both buttons once the loop has ended.
				int id = i;
				// Button names and keys count from 1, the ids passed to ChooseGender from 0: the
				// second button is "Button Gender 2", key "appearance_gender_2", id 1.
				Button gender = NewButton(lookPanel.transform, "Button Gender " + (i + 1), "appearance_gender_" + (i + 1), () => lookChoosePopup.ChooseGender(id));
				lookChoosePopup.genderHighligh[i] = NewSprite(gender.transform, "Highlight");
			}
			lookChoosePopup.raceHighlight = new SpriteRenderer[3];
			for (int i = 0; i < 3; i++)
			{
				int id = i;
				// As with gender: "Button Race 3" with key "appearance_race_3" calls
				// ChooseRace(2).
				Button race = NewButton(lookPanel.transform, "Button Race " + (i + 1), "appearance_race_" + (i + 1), () => lookChoosePopup.ChooseRace(id));
				lookChoosePopup.raceHighlight[i] = NewSprite(race.transform, "Highlight");
			}

			// Religion: each card is chosen and opens its description tab with the same click.
			GameObject religionObject = Child(popups, "Religion Popup");
			GameObject religionPanel = Child(religionObject.transform, "Panel");
			religionPopup = NewPopup(religionObject, religionPanel);
			NewLabel(religionPanel.transform, "Header", "menu_religion_header");
			religionOpenCorrectTab = religionObject.AddComponent<ReligionOpenCorrectTab>();
			religionOpenCorrectTab.gameManager = gm;
			// Six religion cards, each also the tab of its description.
			religionOpenCorrectTab.allTabsButtons = new OpenCloseUITabs[6];
			for (int i = 0; i < 6; i++)
			{
				// A world card with a sprite and box collider, so mouse clicks reach
				// ReligionChoose.
				GameObject card = NewClickable(religionPanel.transform, "Religion " + (i + 1));
				HoverCursor(card, "hand", ctx.cursorManager);
				ReligionChoose choose = card.AddComponent<ReligionChoose>();
				// Religion ids count from 0 while names and keys count from 1: card "Religion 1"
				// has id 0 and key "religion_1_name".
				choose.thisReligionId = i;
				choose.gameManager = gm;
				choose.soundManager = ctx.soundManager;
				religionOpenCorrectTab.allTabsButtons[i] = NewTab(card, "religion_" + (i + 1) + "_name", "menu_religion_" + (i + 1) + "_description");
			}
			// Each religion tab closes the other five when it opens.
			LinkTabs(religionOpenCorrectTab.allTabsButtons);

			// Class: classes 2 to 5 stay locked until the quests of tiers 1 to 4 are done.
			GameObject classObject = Child(popups, "Class Popup");
			GameObject classPanel = Child(classObject.transform, "Panel");
			classPopup = NewPopup(classObject, classPanel);
			NewLabel(classPanel.transform, "Header", "menu_class_header");
			classOpenCorrectTab = classObject.AddComponent<ClassOpenCorrectTab>();
			classOpenCorrectTab.gameManager = gm;
			classOpenCorrectTab.allTabsButtons = new OpenCloseUITabs[6];
			for (int i = 0; i < 6; i++)
			{
				// Unlike religions, class names and keys count from 0: "Class 0" to "Class 5" with
				// "class_0_name" to "class_5_name".
				GameObject card = NewClickable(classPanel.transform, "Class " + i);
				HoverCursor(card, "hand", ctx.cursorManager);
				ClassChoose choose = card.AddComponent<ClassChoose>();
				choose.thisClassId = i;
				choose.gameManager = gm;
				choose.soundManager = ctx.soundManager;
				classOpenCorrectTab.allTabsButtons[i] = NewTab(card, "class_" + i + "_name", "menu_class_" + i + "_description");
				// For classes 2 to 5 the card is dimmed to grey 82 of 255, gets a lock sprite and
				// has its collider disabled so it takes no clicks; only these cards get
				// thisClassCard and thisClassLock.
				if (i >= 2)
				{
					choose.thisClassCard = card;
					choose.thisClassLock = NewSprite(card.transform, "Lock").gameObject;
					card.GetComponent<SpriteRenderer>().color = new Color32(82, 82, 82, 255);
					card.GetComponent<BoxCollider2D>().enabled = false;
				}
				classChooses[i] = choose;
			}
			LinkTabs(classOpenCorrectTab.allTabsButtons);

			// The plain accept buttons close their popup.
			gm.UILocalizationPopupAccept = NewButton(localizationPanel.transform, "Accept", "menu_button_accept", localizationPopup.OpenCloseUIPopup).gameObject;
			gm.UICharacterLookPopupAccept = NewButton(lookPanel.transform, "Accept", "menu_button_accept", lookPopup.OpenCloseUIPopup).gameObject;
			gm.UICharacterReligionPopupAccept = NewButton(religionPanel.transform, "Accept", "menu_button_accept", religionPopup.OpenCloseUIPopup).gameObject;
			gm.UICharacterClassPopupAccept = NewButton(classPanel.transform, "Accept", "menu_button_accept", classPopup.OpenCloseUIPopup).gameObject;

			// The FTUE ones lead on: language, look, religion, class, then the menu opens.
			Button localizationNext = NewButton(localizationPanel.transform, "Accept FTUE", "menu_button_continue", localizationPopup.OpenCloseUIPopup);
			localizationNext.onClick.AddListener(OpenLookPopup);
			gm.UILocalizationPopupAcceptFTUE = localizationNext.gameObject;

			Button lookNext = NewButton(lookPanel.transform, "Accept FTUE", "menu_button_continue", lookPopup.OpenCloseUIPopup);
			lookNext.onClick.AddListener(OpenReligionPopup);
			gm.UICharacterLookPopupAcceptFTUE = lookNext.gameObject;

			Button religionNext = NewButton(religionPanel.transform, "Accept FTUE", "menu_button_continue", religionPopup.OpenCloseUIPopup);
			religionNext.onClick.AddListener(OpenClassPopup);
			gm.UICharacterReligionPopupAcceptFTUE = religionNext.gameObject;

			Button classNext = NewButton(classPanel.transform, "Accept FTUE", "menu_button_continue", classPopup.OpenCloseUIPopup);
			// The three UI roots are switched on before FinishFTUE runs, then the tutorial tooltip
			// is primed last.
			classNext.onClick.AddListener(() => uiCore.SetActive(true));
			classNext.onClick.AddListener(() => uiChests.SetActive(true));
			classNext.onClick.AddListener(() => uiBottomBar.SetActive(true));
			classNext.onClick.AddListener(gm.FinishFTUE);
			classNext.onClick.AddListener(ctx.tutorialTooltipPopup.Prime);
			gm.UICharacterClassPopupAcceptFTUE = classNext.gameObject;

			// The language popup's toggle and the look script are handed to GameManager.
			gm.UILocalizationPopup = localizationPopup;
			gm.UICharacterLookPopupScript = lookChoosePopup;
		}

		// A choice card that is also the tab button of its description.
		OpenCloseUITabs NewTab(GameObject card, string nameKey, string descriptionKey)
		{
			// The tab component goes on the card itself, so the card is both choice and tab.
			OpenCloseUITabs tab = card.AddComponent<OpenCloseUITabs>();
			tab.textTab = NewLabel(card.transform, "Name", nameKey);
			tab.imageTab = NewImage(card.transform, "Tab Image");
			// The description is a sibling of the card under the same panel, named for example
			// "Class 3 Description", and starts hidden.
			GameObject description = Child(card.transform.parent, card.name + " Description");
			NewLabel(description.transform, "Text", descriptionKey);
			description.SetActive(false);
			tab.thisTab = description;
			return tab;
		}

		static void LinkTabs(OpenCloseUITabs[] tabs)
		{
			// Each tab gets every other tab to close: six religion tabs get five each, the three
			// inventory tabs two each.
			for (int i = 0; i < tabs.Length; i++)
			{
				List<OpenCloseUITabs> others = new List<OpenCloseUITabs>(tabs);
				others.RemoveAt(i);
				tabs[i].tabsToClose = others.ToArray();
			}
		}

		void OpenLookPopup()
		{
			// The popup opens first, then Prime runs on the open popup.
			lookPopup.OpenCloseUIPopup();
			lookChoosePopup.Prime();
		}

		void OpenReligionPopup()
		{
			religionPopup.OpenCloseUIPopup();
			// The religion popup opens, then its matching tab is activated.
			religionOpenCorrectTab.ActivateCorrectTab();
		}

		void OpenClassPopup()
		{
			classPopup.OpenCloseUIPopup();
			classOpenCorrectTab.ActivateCorrectTab();
		}

		// The hero page: progress, attributes, stats, and the paid changes.
		void BuildHeroPage()
		{
			// The panel that BottomPage made for the hero button.
			Transform page = heroPage.thisPopup.transform;
			NewLabel(page, "Header", "menu_tab_hero");
			gm.textLevelAndAttributePoints = NewText(page, "Level And Points");
			gm.textExperienceProgress = NewText(page, "Experience Progress");
			gm.sliderExperienceProgress = NewSlider(page, "Experience Progress Bar");

			gm.textStatStrength = NewText(page, "Strength");
			// The three attribute buttons call GameManager's add methods directly.
			gm.buttonStrength = NewButton(page, "Button Strength", "menu_button_add_point", gm.AddSTR);
			gm.textStrengthDeltas = NewLabel(page, "Strength Deltas", "menu_strength_deltas");
			gm.textStatAgility = NewText(page, "Agility");
			gm.buttonAgility = NewButton(page, "Button Agility", "menu_button_add_point", gm.AddAGI);
			gm.textAgilityDeltas = NewLabel(page, "Agility Deltas", "menu_agility_deltas");
			gm.textStatIntellect = NewText(page, "Intellect");
			gm.buttonIntellect = NewButton(page, "Button Intellect", "menu_button_add_point", gm.AddINT);
			gm.textIntellectDeltas = NewLabel(page, "Intellect Deltas", "menu_intellect_deltas");

			gm.textStatHealth = NewText(page, "Stat Health");
			gm.textStatRecovery = NewText(page, "Stat Recovery");
			gm.textStatEvasion = NewText(page, "Stat Evasion");
			gm.textStatAttack = NewText(page, "Stat Attack");
			gm.textStatCriticalChance = NewText(page, "Stat Critical Chance");
			gm.textStatCriticalDamage = NewText(page, "Stat Critical Damage");
			gm.textStatMana = NewText(page, "Stat Mana");
			gm.textStatSpellpower = NewText(page, "Stat Spellpower");
			gm.textStatLuck = NewText(page, "Stat Luck");

			// The notify is a child of the hero bar button, not of the page.
			gm.notifyCharacterSkillPoints = Child(heroPage.transform, "Skill Points Notify");

			TextMeshProUGUI caption;
			// The caption is kept so the button text can be recoloured; the price label goes under
			// the button.
			gm.buttonResetSkills = NewButton(page, "Button Reset Attributes", "menu_button_reset_attributes", out caption);
			gm.textButtonResetSkills = caption;
			gm.textPriceResetSkills = NewLabel(gm.buttonResetSkills.transform, "Price", "menu_price_paid_action");
			// Gems are taken before ResetSkillPoints runs, since listeners run in the order added.
			gm.buttonResetSkills.onClick.AddListener(() => gm.DecrementGems(PaidActionPrice));
			gm.buttonResetSkills.onClick.AddListener(gm.ResetSkillPoints);

			gm.textCurrentReligion = NewText(page, "Current Religion");
			gm.buttonChangeReligion = NewButton(page, "Button Change Religion", "menu_button_change_religion", out caption);
			gm.textButtonChangeReligion = caption;
			gm.textPriceChangeReligion = NewLabel(gm.buttonChangeReligion.transform, "Price", "menu_price_paid_action");
			// The order is gems, then the task, then the religion popup opening.
			gm.buttonChangeReligion.onClick.AddListener(() => gm.DecrementGems(PaidActionPrice));
			gm.buttonChangeReligion.onClick.AddListener(() => tutorialTasks.CompleteAnyTask(21));
			gm.buttonChangeReligion.onClick.AddListener(OpenReligionPopup);

			gm.textCurrentGenderRace = NewText(page, "Current Appearance");
			gm.buttonChangeAppearance = NewButton(page, "Button Change Appearance", "menu_button_change_appearance", out caption);
			gm.textButtonChangeAppearance = caption;
			gm.textPriceChangeAppearance = NewLabel(gm.buttonChangeAppearance.transform, "Price", "menu_price_paid_action");
			// The same order as the religion change, ending with the look popup opening.
			gm.buttonChangeAppearance.onClick.AddListener(() => gm.DecrementGems(PaidActionPrice));
			gm.buttonChangeAppearance.onClick.AddListener(() => tutorialTasks.CompleteAnyTask(22));
			gm.buttonChangeAppearance.onClick.AddListener(OpenLookPopup);

			// The class is changed for free.
			gm.textCurrentClass = NewText(page, "Current Class");
			// Only OpenClassPopup is wired here, with no gem listener.
			NewButton(page, "Button Change Class", "menu_button_change_class", OpenClassPopup);
		}

		// The three inventories: bag and worn slot on the inventory page (one tab per type), the
		// card prefabs, and each one's item info and enchant popups.
		void BuildInventories()
		{
			Transform page = inventoryPage.thisPopup.transform;
			// The holder sits under the root, outside the menu.
			Transform prefabs = Child(ctx.root.transform, "Prefabs").transform;
			// Prefabs are assets, not scene objects: kept under an inactive holder so that they
			// never wake, and copied active by Instantiate.
			prefabs.gameObject.SetActive(false);
			// Two prefabs: the bag one gets an Equip button, the worn one an Unequip button.
			InventoryItemDisplay bagCard = NewItemCardPrefab(prefabs, "Item Card", true);
			InventoryItemDisplay wornCard = NewItemCardPrefab(prefabs, "Equipped Item Card", false);

			// Stats summary of the hero (GameManager fills it), shown or hidden from the settings.
			GameObject tooltip = Child(page, "Inventory Tooltip");
			gm.inventoryTooltip = tooltip;
			gm.inventoryTooltipHighlight = Child(page, "Inventory Tooltip Highlight");
			gm.textTootlipHealth = NewText(tooltip.transform, "Health");
			gm.textTootlipRecovery = NewText(tooltip.transform, "Recovery");
			gm.textTootlipEvasion = NewText(tooltip.transform, "Evasion");
			gm.textTootlipAttack = NewText(tooltip.transform, "Attack");
			gm.textTootlipCriticalChance = NewText(tooltip.transform, "Critical Chance");
			gm.textTootlipCriticalDamage = NewText(tooltip.transform, "Critical Damage");
			gm.textTootlipMana = NewText(tooltip.transform, "Mana");
			gm.textTootlipSpellpower = NewText(tooltip.transform, "Spellpower");
			gm.textTootlipLuck = NewText(tooltip.transform, "Luck");

			// In inventoryTypes order, so tab i shows the bag of inventory i.
			string[] tabKeys = { "menu_inventory_weapons", "menu_inventory_armors", "menu_inventory_helmets" };
			OpenCloseUITabs[] tabs = new OpenCloseUITabs[3];
			OpenCloseUIPopups[] infoPopups = new OpenCloseUIPopups[3];
			for (int i = 0; i < 3; i++)
			{
				Inventory inventory = ctx.inventories[i];
				inventory.gameManager = gm;
				inventory.tasksManager = ctx.tasksManager;
				inventory.soundManager = ctx.soundManager;
				inventory.vfxManager = ctx.vfxManager;
				inventory.skillsDatabase = ctx.skillDatabase;
				// ctx.spellCards is indexed in the same weapon, armor, helmet order as the
				// inventories.
				inventory.itemSkill = ctx.spellCards[i];

				// The worn slot is always shown; the bag is the type's tab.
				inventory.equipmentDisplay = NewInventoryDisplay(page, "Equipped " + inventoryTypes[i], wornCard);
				// The bag object is the tab's page; its InventoryDisplay sits one level below it.
				GameObject bag = Child(page, inventoryTypes[i] + " Bag");
				inventory.inventoryDisplay = NewInventoryDisplay(bag.transform, "Items", bagCard);

				GameObject tabButton = NewClickable(page, "Tab " + inventoryTypes[i]);
				HoverCursor(tabButton, "hand", ctx.cursorManager);
				tabs[i] = tabButton.AddComponent<OpenCloseUITabs>();
				tabs[i].thisTab = bag;
				tabs[i].textTab = NewLabel(tabButton.transform, "Name", tabKeys[i]);
				tabs[i].imageTab = NewImage(tabButton.transform, "Tab Image");
				// Only the weapons bag starts visible, matching tab 0.
				bag.SetActive(i == 0);

				// Each inventory gets its own info popup, kept here to link the popups below.
				infoPopups[i] = BuildItemInfoPopup(inventory);
			}
			LinkTabs(tabs);

			// An item's info replaces the inventory page, and the page coming back closes it (Sell
			// cycles the page through InventoryItemInfoPopup.inventoryBottomButton).
			// Any page opening closes an open item info.
			OpenCloseUIPopups[] pages = { heroPage, inventoryPage, journalPage, tasksPage, settingsPage };
			for (int i = 0; i < pages.Length; i++)
			{
				// Extends the lists BuildBottomBar set: each page's other pages stay and the three
				// info popups are added, so heroPage goes from four entries to seven.
				List<OpenCloseUIPopups> pageOthers = new List<OpenCloseUIPopups>(pages[i].otherPopups);
				pageOthers.AddRange(infoPopups);
				pages[i].otherPopups = pageOthers.ToArray();
			}
			for (int i = 0; i < 3; i++)
			{
				// Each info popup closes the other two info popups and the inventory page, three
				// entries in all.
				List<OpenCloseUIPopups> others = new List<OpenCloseUIPopups>(infoPopups);
				others.RemoveAt(i);
				others.Add(inventoryPage);
				infoPopups[i].otherPopups = others.ToArray();
			}
		}

		InventoryDisplay NewInventoryDisplay(Transform parent, string name, InventoryItemDisplay prefab)
		{
			// The display object is named after its slot, for example "Equipped Weapon" or "Items"
			// under a bag.
			InventoryDisplay display = Child<InventoryDisplay>(parent, name);
			// The cards go right under the display, which InventoryItemDisplay looks up as its parent.
			display.targetTransform = display.transform;
			display.itemDisplayPrefab = prefab;
			// This field takes the GameManager's GameObject, not the component.
			display.gameManager = gm.gameObject;
			return display;
		}

		// One inventory card; a bag card has an Equip button, a worn one Unequip. A click on the
		// card opens the item's info.
		InventoryItemDisplay NewItemCardPrefab(Transform parent, string name, bool inBag)
		{
			GameObject card = Child(parent, name);
			InventoryItemDisplay display = card.AddComponent<InventoryItemDisplay>();
			// The button component reaches its card's display through this reference.
			InventoryItemDisplayButton displayButton = card.AddComponent<InventoryItemDisplayButton>();
			displayButton.inventoryItemDisplay = display;
			card.AddComponent<Image>();
			Button cardButton = card.AddComponent<Button>();
			// A click on the card body calls OpenItemInfoPopup.
			cardButton.onClick.AddListener(displayButton.OpenItemInfoPopup);

			display.textItemName = NewText(card.transform, "Name");
			display.textItemRarityAndType = NewText(card.transform, "Rarity And Type");
			display.textItemTier = NewText(card.transform, "Tier");
			display.textItemMagic = NewText(card.transform, "Magic");
			display.textItemStats = NewText(card.transform, "Stats");
			display.itemSprite = NewImage(card.transform, "Icon");
			display.itemSkillSprite = NewImage(card.transform, "Magic Icon");
			// Icon images and their sprites share the StatsIcons length.
			display.statsIcons = NewStatsIcons(card.transform);
			display.statsIconsSprites = NewSprites(StatsIcons);

			if (inBag)
			{
				NewButton(card.transform, "Button Equip", "menu_button_equip", displayButton.Equip);
			}
			else
			{
				NewButton(card.transform, "Button Unequip", "menu_button_unequip", displayButton.Unequip);
			}
			return display;
		}

		static Image[] NewStatsIcons(Transform parent)
		{
			// The images are named "Stat Icon 0" to "Stat Icon 8".
			Image[] icons = new Image[StatsIcons];
			for (int i = 0; i < StatsIcons; i++)
			{
				icons[i] = NewImage(parent, "Stat Icon " + i);
			}
			return icons;
		}

		OpenCloseUIPopups BuildItemInfoPopup(Inventory inventory)
		{
			// Named after the inventory, for example "Armor Item Info Popup", under the Popups
			// holder.
			GameObject infoObject = Child(popups, inventory.inventoryName + " Item Info Popup");
			GameObject panel = Child(infoObject.transform, "Panel");
			OpenCloseUIPopups popup = NewPopup(infoObject, panel);
			InventoryItemInfoPopup info = infoObject.AddComponent<InventoryItemInfoPopup>();
			// The inventory keeps the popup's GameObject, not one of its components.
			inventory.inventoryItemInfoPopup = infoObject;
			Transform p = panel.transform;

			info.gameManager = gm;
			// The inventory page toggle, which Sell cycles.
			info.inventoryBottomButton = inventoryPage;
			info.textItemName = NewText(p, "Name");
			info.textItemTier = NewText(p, "Tier");
			info.textItemRarityAndType = NewText(p, "Rarity And Type");
			info.textItemMagicName = NewText(p, "Magic");
			info.textItemStats = NewText(p, "Stats");
			info.textItemLoreName = NewText(p, "Lore Name");
			info.textItemLoreDescription = NewText(p, "Lore Description");
			info.itemSprite = NewImage(p, "Icon");
			info.itemSkillSprite = NewImage(p, "Magic Icon");
			info.statsIcons = NewStatsIcons(p);

			TextMeshProUGUI caption;
			info.textEffectBoost = NewText(p, "Boost Effect");
			info.textChanceBoost = NewText(p, "Boost Chance");
			info.buttonBoost = NewButton(p, "Button Boost", "menu_button_boost", out caption);
			info.textButtonBoost = caption;
			info.textPriceBoost = NewText(info.buttonBoost.transform, "Price");
			// Boost is the only listener on its button.
			info.buttonBoost.onClick.AddListener(info.Boost);

			info.textMagicCurrent = NewText(p, "Magic Current");
			// Its listeners are added only after the enchant popup exists, further down.
			info.buttonMagic = NewButton(p, "Button Enchant", "menu_button_enchant", out caption);
			info.textButtonMagic = caption;
			info.textPriceMagic = NewText(info.buttonMagic.transform, "Price");

			// The sell price text is a child of the sell button.
			Button sell = NewButton(p, "Button Sell", "menu_button_sell", info.Sell);
			info.textPriceSell = NewText(sell.transform, "Price");

			// Back to the inventory page, which closes this popup.
			NewButton(p, "Button Back", "menu_button_back", inventoryPage.OpenCloseUIPopup);

			// The enchant popup is built here so its toggle can be wired to the enchant button.
			info.itemEnchantPopup = BuildEnchantPopup(inventory, info);
			OpenCloseUIPopups enchantPopup = info.itemEnchantPopup.GetComponent<OpenCloseUIPopups>();
			// Enchant pays and rolls three spells, then the spell choice opens.
			info.buttonMagic.onClick.AddListener(info.Enchant);
			// Enchant runs before the enchant popup opens, since listeners run in the order added.
			info.buttonMagic.onClick.AddListener(enchantPopup.OpenCloseUIPopup);
			return popup;
		}

		InventoryItemEnchantPopup BuildEnchantPopup(Inventory inventory, InventoryItemInfoPopup info)
		{
			// Named after the inventory, for example "Helmet Enchant Popup".
			GameObject enchantObject = Child(popups, inventory.inventoryName + " Enchant Popup");
			GameObject panel = Child(enchantObject.transform, "Panel");
			OpenCloseUIPopups popup = NewPopup(enchantObject, panel);
			InventoryItemEnchantPopup enchant = enchantObject.AddComponent<InventoryItemEnchantPopup>();
			Transform p = panel.transform;
			NewLabel(p, "Header", "menu_enchant_header");

			enchant.gameManager = gm;
			enchant.inventoryItemInfoPopup = info;
			enchant.sourceAttackIcon = new Sprite();
			enchant.sourceHealthIcon = new Sprite();
			enchant.spellsDatabase = ctx.skillDatabase;
			// Six arrays of three, one entry per spell option at the same index.
			enchant.generatedSpells = new InventoryItemSkillScriptableObject[3];
			enchant.generatedSkillSprites = new Image[3];
			enchant.generatedSkillsIconMain = new SpriteRenderer[3];
			enchant.textGeneratedSkillsMain = new TextMeshProUGUI[3];
			enchant.textGeneratedSkillsMana = new TextMeshProUGUI[3];
			enchant.generatedSkillsSelectedHighlight = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// A copy per option, so each lambda passes its own index to ChooseOption.
				int id = i;
				// A null caption key leaves the option without a caption label.
				Button option = NewButton(p, "Spell Option " + (i + 1), null, () => enchant.ChooseOption(id));
				option.gameObject.AddComponent<CursorEventTrigger>();
				enchant.generatedSkillSprites[i] = option.image;
				enchant.generatedSkillsIconMain[i] = NewSprite(option.transform, "Main Icon");
				enchant.textGeneratedSkillsMain[i] = NewText(option.transform, "Main");
				enchant.textGeneratedSkillsMana[i] = NewText(option.transform, "Mana");
				enchant.generatedSkillsSelectedHighlight[i] = Child(option.transform, "Selected Highlight");
			}

			enchant.pickedSkillImage = NewImage(p, "Picked Spell");
			enchant.textPickedSkillMain = NewText(p, "Picked Main");
			enchant.textPickedSkillMana = NewText(p, "Picked Mana");
			enchant.textPickedSkillDescription = NewText(p, "Picked Description");
			enchant.pickedSkillIconMain = NewSprite(p, "Picked Main Icon");

			// Approving runs ApproveEnchantement and then closes this enchant popup.
			Button approve = NewButton(p, "Button Approve", "menu_button_enchant", enchant.ApproveEnchantement);
			approve.onClick.AddListener(popup.OpenCloseUIPopup);
			return enchant;
		}

		// Chest slots, and the unidentified and identified item popups they open.
		void BuildChests()
		{
			// Identified item.
			GameObject identifiedObject = Child(popups, "Identified Item Popup");
			GameObject identifiedPanel = Child(identifiedObject.transform, "Panel");
			OpenCloseUIPopups identifiedPopup = NewPopup(identifiedObject, identifiedPanel);
			IdentifiedItemPopup identified = identifiedObject.AddComponent<IdentifiedItemPopup>();
			Transform ip = identifiedPanel.transform;
			NewLabel(ip, "Header", "menu_identified_header");
			// Both databases are the ones filled in CreateManagers.
			identified.itemDatabase = ctx.itemDatabase;
			identified.skillDatabase = ctx.skillDatabase;
			identified.textItemName = NewText(ip, "Name");
			identified.textItemRarityAndType = NewText(ip, "Rarity And Type");
			identified.textItemTier = NewText(ip, "Tier");
			identified.textItemMagicName = NewText(ip, "Magic");
			identified.textItemStats = NewText(ip, "Stats");
			identified.textItemLoreName = NewText(ip, "Lore Name");
			identified.textItemLoreDescription = NewText(ip, "Lore Description");
			identified.itemSkillSprite = NewImage(ip, "Magic Icon");
			identified.statsIcons = NewStatsIcons(ip);
			identified.statsIconsSprites = NewSprites(StatsIcons);
			identified.itemSprite = NewImage(ip, "Icon");
			// Its only close control is the take button.
			NewCloseButton(ip, identifiedPopup, "menu_button_take");

			// Unidentified item (the chest).
			GameObject unidentifiedObject = Child(popups, "Unidentified Item Popup");
			GameObject unidentifiedPanel = Child(unidentifiedObject.transform, "Panel");
			// Stored in the builder field, so NewChestDisplay can wire each open button to it.
			unidentifiedPopup = NewPopup(unidentifiedObject, unidentifiedPanel);
			unidentifiedItemPopup = unidentifiedObject.AddComponent<UnidentifiedItemPopup>();
			UnidentifiedItemPopup unidentified = unidentifiedItemPopup;
			Transform up = unidentifiedPanel.transform;
			NewLabel(up, "Header", "menu_unidentified_header");
			// The popup gets its own toggle, plus the identified popup's toggle and component.
			unidentified.thisPopup = unidentifiedPopup;
			unidentified.identifiedItemPopup = identifiedPopup;
			unidentified.identifiedItemClass = identified;
			unidentified.gameManager = gm;
			unidentified.vfxManager = ctx.vfxManager;
			unidentified.textChestTier = NewText(up, "Tier");
			unidentified.textChestRarityAndType = NewText(up, "Rarity And Type");
			unidentified.textChestMagic = NewText(up, "Magic");
			unidentified.chestSprite = NewImage(up, "Chest");
			TextMeshProUGUI caption;
			unidentified.buttonIdentify = NewButton(up, "Button Identify", "menu_button_identify", out caption);
			unidentified.textButtonIdentify = caption;
			unidentified.textChestIdentifyPrice = NewText(unidentified.buttonIdentify.transform, "Price");
			// Identify, Reforge and Sell are each the only listener on their button; each price
			// text is a child of its button.
			unidentified.buttonIdentify.onClick.AddListener(unidentified.Identify);
			unidentified.buttonReforge = NewButton(up, "Button Reforge", "menu_button_reforge", out caption);
			unidentified.textButtonReforge = caption;
			unidentified.textChestReforgePrice = NewText(unidentified.buttonReforge.transform, "Price");
			unidentified.buttonReforge.onClick.AddListener(unidentified.Reforge);
			Button sell = NewButton(up, "Button Sell", "menu_button_sell", unidentified.Sell);
			unidentified.textChestSellPrice = NewText(sell.transform, "Price");
			NewCloseButton(up, unidentifiedPopup, "menu_button_back");

			// Slots, all empty at first (tier 0).
			ChestsManager chestsManager = ctx.chestsManager;
			// Chest i and display i are added together, so both lists stay in the same slot order.
			chestsManager.chests = new List<Chest>();
			chestsManager.chestDisplays = new List<ChestDisplay>();
			for (int i = 0; i < ChestSlots; i++)
			{
				chestsManager.chests.Add(new Chest());
				chestsManager.chestDisplays.Add(NewChestDisplay(i));
			}
		}

		ChestDisplay NewChestDisplay(int index)
		{
			// The slot sits under uiChests, named from "Chest Slot 1".
			GameObject slot = Child(uiChests.transform, "Chest Slot " + (index + 1));
			ChestDisplay display = slot.AddComponent<ChestDisplay>();
			// Display ids count from 1 while the lists count from 0: the display at index 2 has id
			// 3.
			display.chestDisplayId = index + 1;
			// Fifteen blank sprites, so no entry is null.
			display.chestsSprites = NewSprites(15);
			display.chestsManager = ctx.chestsManager;
			// Each inventory is taken from its inventoryTypes index.
			display.inventoryManagerWeapon = ctx.inventories[0];
			display.inventoryManagerArmor = ctx.inventories[1];
			display.inventoryManagerHelmet = ctx.inventories[2];
			display.itemsDatabase = ctx.itemDatabase;
			display.gameManager = gm;
			display.unidentifiedItemPopup = unidentifiedItemPopup;
			display.tasksManager = ctx.tasksManager;
			// Every slot points at the same notify as the inventory button.
			display.newItemNotify = newItemNotify;
			// OpenChest hands its new item over in this one-entry list.
			display.itemPrefabsToAdd = new List<InventoryItem>();
			display.itemPrefabsToAdd.Add(new InventoryItem());

			display.chestContent = Child(slot.transform, "Content");
			display.chestSprite = NewSprite(display.chestContent.transform, "Chest");
			display.textChestTier = NewText(display.chestContent.transform, "Tier");
			// The chest opens its popup for this slot.
			Button open = NewButton(slot.transform, "Button Open", "menu_button_open_chest");
			open.gameObject.AddComponent<CursorEventTrigger>();
			// The order is slot first, Prime second, opening last, so the popup has been primed
			// for this slot when it shows.
			open.onClick.AddListener(display.SendChestDisplay);
			open.onClick.AddListener(unidentifiedItemPopup.Prime);
			open.onClick.AddListener(unidentifiedPopup.OpenCloseUIPopup);
			display.chestOpenButton = open.gameObject;
			return display;
		}

		// The tasks page: 55 displays in a scroll view, the total bar and the claim buttons.
		void BuildTasks()
		{
			TasksManager tasks = ctx.tasksManager;
			Transform page = tasksPage.thisPopup.transform;
			NewLabel(page, "Header", "menu_tab_tasks");
			// Progress holds one entry per task id, 0 to 54.
			tasks.tasksProgress = new int[TaskCount];
			// The same array as ctx.tasks, not a copy.
			tasks.allTaskScriptableObjects = ctx.tasks;
			tasks.gameManager = gm;
			tasks.chestsManager = ctx.chestsManager;
			tasks.spritesRewardIcons = NewSprites(4);
			tasks.vfxManager = ctx.vfxManager;
			tasks.textTotalTasksProgress = NewText(page, "Total Progress");
			tasks.totalTasksProgressSlider = NewSlider(page, "Total Progress Bar");
			// The notify is a child of the tasks bar button.
			tasks.tasksNotify = Child(tasksPage.transform, "Tasks Notify");

			ScrollRect scroll = Child<ScrollRect>(page, "Tasks Scroll");
			Transform content = Child(scroll.transform, "Content").transform;
			// Display i serves task id i, and its row is named "Task i".
			tasks.allTaskDisplays = new TaskDisplay[TaskCount];
			for (int i = 0; i < TaskCount; i++)
			{
				tasks.allTaskDisplays[i] = NewTaskDisplay(content, i);
			}

			// The scroll helper sits on the tasks page itself.
			TasksScrollToReadyTask scrollToReady = page.gameObject.AddComponent<TasksScrollToReadyTask>();
			scrollToReady.tasksScrollRect = scroll;
			scrollToReady.tasksManager = tasks;
			NewButton(page, "Button Next Ready Task", "menu_button_next_ready_task", scrollToReady.ScrollToNextReadyTask);
			// Added after BottomPage's listeners, so the scroll runs after the tasks page has
			// toggled.
			tasksPage.GetComponent<Button>().onClick.AddListener(scrollToReady.ScrollToNextReadyTask);

			// The briefing scroll on the map is the first task, highlighted until it is read.
			GameObject briefing = NewClickable(menu, "Briefing Scroll");
			HoverCursor(briefing, "hand", ctx.cursorManager);
			CompleteTutorialTask read = briefing.AddComponent<CompleteTutorialTask>();
			read.tasksManager = tasks;
			read.soundManager = ctx.soundManager;
			// Task id 0 with value 1 for this component.
			read.taskId = 0;
			read.value = 1;
			NewLabel(briefing.transform, "Text", "menu_briefing");
			tasks.briefingScrollHighlight = NewSprite(briefing.transform, "Highlight").gameObject;
		}

		TaskDisplay NewTaskDisplay(Transform parent, int taskId)
		{
			GameObject row = Child(parent, "Task " + taskId);
			TaskDisplay display = row.AddComponent<TaskDisplay>();
			display.tasksManager = ctx.tasksManager;
			display.textTaskName = NewText(row.transform, "Name");
			display.textTaskDescription = NewText(row.transform, "Description");
			display.textTaskReward = NewText(row.transform, "Reward");
			display.textTaskComplete = NewText(row.transform, "Complete");
			display.spriteTaskReadyHighlight = NewImage(row.transform, "Ready Highlight");
			display.spriteIconReward = NewImage(row.transform, "Reward Icon");
			// The lambda captures this call's own taskId parameter, so each row claims its own
			// task; ctx.tasksManager is read when clicked.
			display.buttonClaimTask = NewButton(row.transform, "Button Claim", null, () => ctx.tasksManager.CompleteTask(taskId));
			display.textButtonIndicator = NewText(display.buttonClaimTask.transform, "Indicator");
			return display;
		}

		// The map (a marker per adventure opening its journal page) and the journal (a page per
		// adventure, started from the page).
		void BuildJournalAndMap()
		{
			Transform page = journalPage.thisPopup.transform;
			NewLabel(page, "Header", "menu_tab_journal");
			// The journal pager sits on the journal bar button, next to that page's toggle.
			journal = journalPage.gameObject.AddComponent<OpenClosePages>();
			journal.gameManager = gm;
			journal.buttonForward = NewButton(page, "Button Forward", "menu_button_page_forward", journal.FlipForward);
			journal.buttonBackward = NewButton(page, "Button Backward", "menu_button_page_backward", journal.FlipBackward);
			journal.notifyForward = Child(journal.buttonForward.transform, "Notify");
			journal.notifyBackward = Child(journal.buttonBackward.transform, "Notify");
			// Both arrays hold five entries, one per adventure; NewAdventureStarter fills
			// mapNotifies at its index.
			journal.mapNotifies = new GameObject[5];
			journal.allAdventureStarters = new AdventureStarter[5];

			// The map is a world object under the menu root.
			Transform map = Child(menu, "Map").transform;
			for (int i = 0; i < 5; i++)
			{
				// Starter i takes Adventures.json entry i, so that file needs at least five
				// entries or the lookup throws.
				AdventureStarter starter = NewAdventureStarter(page, map, i);
				journal.allAdventureStarters[i] = starter;
				// Only the page of currentPage (0) is shown at first; OpenClosePages moves on.
				starter.gameObject.SetActive(i == 0);
			}
			// One array, shared by reference by the journal, the context and GameManager.
			ctx.adventureStarters = journal.allAdventureStarters;
			gm.allAdventureStarters = journal.allAdventureStarters;
			gm.journalNavigationScript = journal;
		}

		AdventureStarter NewAdventureStarter(Transform journalPanel, Transform map, int index)
		{
			// The page; a click on it starts the adventure (AdventureStarter.OnMouseUp).
			GameObject pageObject = NewClickable(journalPanel, "Adventure " + (index + 1));
			HoverCursor(pageObject, "sword", ctx.cursorManager);
			NewLabel(pageObject.transform, "Start", "menu_button_start_adventure");
			AdventureStarter starter = pageObject.AddComponent<AdventureStarter>();
			// Fills the plain fields and the content lists from the data; a content name no asset
			// carries throws InvalidOperationException. The fields set below come after it, so
			// they keep the builder's values.
			GameData.LoadAdventure(ctx, index, starter);
			starter.cellsManager = ctx.cellsManager;
			starter.gameManager = gm;
			starter.cellBottomSprite = NewSprites(4);
			starter.cellTopSprite = new Sprite();
			// One blank material.
			starter.cellTopMaterials = new Material[] { new Material() };
			starter.spriteQuestItemEffect1 = new Sprite();
			starter.spriteQuestItemEffect2 = new Sprite();
			starter.spriteQuestItemCard = new Sprite();

			Transform content = Child(pageObject.transform, "Content").transform;
			// The content object is kept on the starter as well as used as the parent below.
			starter.content = content.gameObject;
			starter.textQuestHeader = NewText(content, "Quest Header");
			starter.textQuestDescription = NewText(content, "Quest Description");
			starter.textQuest0Name = NewText(content, "Main Quest Name");
			starter.textQuest0Status = NewText(content, "Main Quest Status");
			starter.textQuest0Summary = NewText(content, "Main Quest Summary");
			starter.quest0Highlight = NewSprite(content, "Main Quest Highlight");
			starter.textQuest1Name = NewText(content, "Optional Quest Name");
			starter.textQuest1Status = NewText(content, "Optional Quest Status");
			starter.textQuest1Summary = NewText(content, "Optional Quest Summary");
			starter.quest1Highlight = NewSprite(content, "Optional Quest Highlight");
			starter.textQuestItemName = NewText(content, "Artifact Name");
			starter.textQuestItemEffect = NewText(content, "Artifact Effect");
			starter.spriteRendererQuestItemEffectIcon1 = NewSprite(content, "Artifact Effect Icon 1");
			starter.spriteRendererQuestItemEffectIcon2 = NewSprite(content, "Artifact Effect Icon 2");
			starter.textTotalProgress = NewText(content, "Total Progress");
			starter.questProgressBarSlider = NewSlider(content, "Progress Bar");

			// The artifact card shows its tooltip while held.
			GameObject card = NewClickable(content, "Artifact Card");
			HoverCursor(card, "magnifier", ctx.cursorManager);
			// The card's own renderer, the one made by NewClickable.
			starter.spriteRendererQuestItemCard = card.GetComponent<SpriteRenderer>();
			ShowArtifactTooltip artifactTooltip = card.AddComponent<ShowArtifactTooltip>();
			artifactTooltip.cellsManager = ctx.cellsManager;
			artifactTooltip.gameManager = gm;
			// The artifact number is the 0-based adventure index.
			artifactTooltip.artifactNumber = index;

			// The map marker opens the journal on this page.
			GameObject marker = Child(map, "Marker " + (index + 1));
			marker.AddComponent<SpriteRenderer>().sprite = new Sprite();
			// The marker uses a circle collider, unlike NewClickable's box collider.
			starter.mapQuestCollider = marker.AddComponent<CircleCollider2D>();
			HoverCursor(marker, "hand", ctx.cursorManager);
			OpenAdventurePopup opener = marker.AddComponent<OpenAdventurePopup>();
			opener.gameManager = gm;
			opener.soundManager = ctx.soundManager;
			opener.journalNavigation = journal;
			// Page number and starter index match, so marker i opens journal page i.
			opener.journalPageNumber = index;
			opener.journalButton = journalPage;
			// Lock, two star pairs and artifact are world sprites under the marker.
			starter.mapQuestLock = NewSprite(marker.transform, "Lock").gameObject;
			starter.mapQuestStar0 = NewSprite(marker.transform, "Star Main").gameObject;
			starter.mapQuestStar0Full = NewSprite(marker.transform, "Star Main Full").gameObject;
			starter.mapQuestStar1 = NewSprite(marker.transform, "Star Optional").gameObject;
			starter.mapQuestStar1Full = NewSprite(marker.transform, "Star Optional Full").gameObject;
			starter.mapQuestArtifact = NewSprite(marker.transform, "Artifact").gameObject;
			// The path leads on to the next adventure; the last one has none.
			if (index < 4)
			{
				starter.mapQuestPath = NewSprite(marker.transform, "Path").gameObject;
			}
			// This index lines up with the starter's index in allAdventureStarters.
			journal.mapNotifies[index] = NewSprite(marker.transform, "Notify").gameObject;
			return starter;
		}

		// The settings page: language flag, volumes, inventory tooltip, exit.
		void BuildSettings()
		{
			// The component was made under Popups, while the page it drives is the settings bar
			// panel.
			SettingsPopup settings = ctx.settingsPopup;
			Transform page = settingsPage.thisPopup.transform;
			NewLabel(page, "Header", "menu_tab_settings");
			settings.gameManager = gm;
			settings.soundManager = ctx.soundManager;
			// Six blank flag sprites.
			settings.languageSprites = NewSprites(6);
			// The language button opens the same popup as the first-time flow.
			Button language = NewButton(page, "Button Language", "menu_button_language", localizationPopup.OpenCloseUIPopup);
			// An Image goes into the field named languageSpriteRenderer.
			settings.languageSpriteRenderer = NewImage(language.transform, "Flag");

			settings.textMusicVolume = NewText(page, "Music Volume");
			// The slider first updates the music text, then sets the mixer.
			settings.sliderMusic = NewVolumeSlider(page, "Music Slider", settings.UpdateMusicVolumeText, ctx.soundManager.SetMusicVolume);

			settings.textEffectsVolume = NewText(page, "Effects Volume");
			settings.sliderEffects = NewVolumeSlider(page, "Effects Slider", settings.UpdateEffectsVolumeText, ctx.soundManager.SetSFXVolume);

			// Calls GameManager directly, with no listener of its own.
			NewButton(page, "Button Inventory Tooltip", "menu_button_inventory_tooltip", gm.ToggleOnOffInventoryTooltip);
			NewButton(page, "Button Exit", "menu_button_exit", settings.ExitGame);
			// The volumes are kept when the page closes.
			Button close = NewButton(page, "Button Close", "menu_button_back", settingsPage.OpenCloseUIPopup);
			// Added after the toggle, so the page closes before SaveData runs.
			close.onClick.AddListener(gm.SaveData);
		}

		void BuildTutorialPopups()
		{
			// Pictures of the game's screens, shown once after the first-time flow.
			TutorialTooltipPopup tooltip = ctx.tutorialTooltipPopup;
			tooltip.gameManager = gm;
			NewLabel(tooltip.transform, "Header", "menu_tutorial_header");
			tooltip.tutorialSpriteRenderer1 = NewSprite(tooltip.transform, "Picture 1");
			tooltip.tutorialSpriteRenderer2 = NewSprite(tooltip.transform, "Picture 2");
			// Index 0 for English, 1 for Russian.
			tooltip.tutorialSprites1 = NewSprites(2);
			tooltip.tutorialSprites2 = NewSprites(2);
			// Closing goes through CloseTutorialPopup and not a popup toggle.
			NewButton(tooltip.transform, "Button Close", "menu_button_got_it", tooltip.CloseTutorialPopup);

			// The class that a finished quest unlocks (quests of tiers 1-4 unlock classes 2-5).
			TutorialNewContentPopup newContent = ctx.tutorialNewContentPopup;
			// Unlike the tooltip, this popup gets a panel and a toggle.
			GameObject panel = Child(newContent.transform, "Panel");
			OpenCloseUIPopups popup = NewPopup(newContent.gameObject, panel);
			newContent.gameManager = gm;
			NewLabel(panel.transform, "Header", "menu_new_content_header");
			newContent.spriteRendererCardClass = NewSprite(panel.transform, "Class Card");
			newContent.spriteRendererCardTerritory = NewSprite(panel.transform, "Territory Card");
			newContent.textClassDescription = NewText(panel.transform, "Class Description");
			// Four entries each, one per unlockable class.
			newContent.spritesCardClass = NewSprites(4);
			newContent.spritesCardShirts = NewSprites(4);
			newContent.textsClassDescriptionLocalizationKey = new string[4];
			for (int i = 0; i < 4; i++)
			{
				// Entry i holds class i + 2, so i 0 gives "menu_class_2_description" and i 3 gives
				// "menu_class_5_description", the same keys NewTab used for those class cards.
				newContent.textsClassDescriptionLocalizationKey[i] = "menu_class_" + (i + 2) + "_description";
			}
			// A close button bound to this popup's toggle.
			NewCloseButton(panel.transform, popup, "menu_button_got_it");
		}

		// The managers' references and inspector values.
		void BuildManagers()
		{
			// These references come last, once every manager and page exists.
			gm.tasksManager = ctx.tasksManager;
			gm.chestsManager = ctx.chestsManager;
			gm.cellsManager = ctx.cellsManager;
			gm.soundManager = ctx.soundManager;
			gm.localizationManager = ctx.localizationController;
			gm.allSkillsDatabase = ctx.skillDatabase;
			gm.mainCamera = ctx.mainCamera;
			// The vignette and adventure root come from the adventure side of the context.
			gm.vignetteSpriteRenderer = ctx.vignette;
			gm.Metagame = ctx.metagame;
			gm.Adventure = ctx.adventure;
			gm.UICore = uiCore;
			gm.UIChests = uiChests;
			gm.UIBottomBar = uiBottomBar;
			// A new list from the array, in weapon, armor, helmet order;
			// GameManager.inventories[1] is armor.
			gm.inventories = new List<Inventory>(ctx.inventories);
			// Quests of tiers 1-4 unlock classes 2-5; classes 0 and 1 are open from the start.
			gm.classCards = new ClassChoose[] { classChooses[2], classChooses[3], classChooses[4], classChooses[5] };
			// A new player starts in English; the save keeps the choice.
			gm.localizationLanguage = "English";
			// Artifact bonuses of the optional quests of tiers 1-5.
			gm.playerHPRecoveryArtifactBonus = 1;
			// The bonus values are set directly, here.
			gm.playerManaArtifactBonus = 2;
			gm.playerHPArtifactBonus = 10;
			gm.playerATKArtifactBonus = 1;
			gm.playerCriticalChanceArtifactBonus = 5;
			gm.playerSpellpowerArtifactBonus = 20;

			// Set last, so SoundManager points at a GameManager already given every reference.
			ctx.soundManager.gameManager = gm;
		}
	}
}
