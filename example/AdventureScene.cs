/*
 * Builds the adventure half of a scene entirely from code and stores what it makes on the shared
 * SceneContext. CreateManagers has to run first: it makes the cells manager, effects, combat
 * texts, the hidden adventure root and the hand of cards, and Build's AdventureBuilder reads all
 * of them from the context. The builder then creates the four shared popups, wires the cards,
 * makes the 5 x 5 board whose cells each carry fourteen hidden content cards, and adds the HUD,
 * in-run settings, over-menu screens and music. Last, it hands every shared reference to the cells
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static MenuScene;

// The adventure's part of what the two scene builders share.
public partial class SceneContext
{
	/// <summary>
	/// Created under the scene root in CreateManagers. The builder reads it back as cm and sets
	/// most of its fields.
	/// </summary>
	public CellsManager cellsManager;
	/// <summary>
	/// Owns three particle arrays (one-shot, pool, custom) that CreateManagers fills with child
	/// ParticleSystems.
	/// </summary>
	public VFXManager vfxManager;
	/// <summary>
	/// Holds eight inactive text objects. Its first entry is preset as nextPoolItem.
	/// </summary>
	public CombatTextsPool combatTextsPool;
	/// <summary>
	/// Created under the adventure root, so it hides along with the adventure. BuildSettingsLite
	/// wires its sliders and buttons.
	/// </summary>
	public SettingsPopupLite settingsPopupLite;
	// GameManager.Adventure: the root that ShowGameplay and ShowMetagame switch on and off.
	public GameObject adventure;
	// One per inventory's itemSkill: 0 Weapon, 1 Armor, 2 Helmet.
	public InventoryItemSkill[] spellCards;
	/// <summary>
	/// Its otherSkillCards field is set to the spellCards array itself, so both refer to the same
	/// three cards.
	/// </summary>
	public ClassSkill classSkillCard;
	/// <summary>
	/// Made under the adventure root, then handed to the cells manager as vignetteSpriteRenderer.
	/// </summary>
	public SpriteRenderer vignette;
}

// Builds the adventure part of the scene: the board of cells with their content cards, the spell and
// class cards, the HUD, the popups of the cards, and what shows over the menu too (tooltip, combat
// texts, fade, summary screen, music).
public static class AdventureScene
{
	// Sizes the code indexes: a smaller array throws.
	const int Columns = 5;
	/// <summary>
	/// Together with Columns this gives 25 cells. Columns / 2 = 2 is the column of the entrance
	/// cell, which is built first.
	/// </summary>
	const int Rows = 5;
	const int OneShotEffects = 55;
	const int PoolEffects = 5;
	const int CustomEffects = 12;
	const int CombatTexts = 8;
	/// <summary>
	/// The number of sprites allocated for the cells manager's enemyAbilitySprites.
	/// </summary>
	const int EnemyAbilities = 22;

	/// <summary>
	/// The objects the menu side references: the cells manager, effects, the adventure root, the
	/// spell and class cards, the vignette, the combat texts and the in-adventure settings.
	/// </summary>
	public static void CreateManagers(SceneContext ctx)
	{
		// ctx.root must already exist; the managers made here become its direct children.
		Transform root = ctx.root.transform;

		// Outside the adventure root: the menu uses the tooltip and combat texts through it, and its
		// Update counts how long a press is held.
		ctx.cellsManager = Child<CellsManager>(root, "Cells Manager");

		// Each effect kind gets its own named children from NewEffects. poolObjects and
		// customObjects are new arrays of the same lengths (5 and 12), and every entry starts as
		// null.
		ctx.vfxManager = Child<VFXManager>(root, "VFX Manager");
		ctx.vfxManager.oneShotParticleSystems = NewEffects(ctx.vfxManager.transform, "One Shot Effect", OneShotEffects);
		ctx.vfxManager.poolParticleSystems = NewEffects(ctx.vfxManager.transform, "Pool Effect", PoolEffects);
		ctx.vfxManager.poolObjects = new ParticleSystem[PoolEffects];
		ctx.vfxManager.customParticleSystems = NewEffects(ctx.vfxManager.transform, "Custom Effect", CustomEffects);
		ctx.vfxManager.customObjects = new ParticleSystem[CustomEffects];

		ctx.combatTextsPool = Child<CombatTextsPool>(root, "Combat Texts");
		// The array is sized before the loop fills it, so index i always matches the child named
		// "Combat Text i".
		ctx.combatTextsPool.combatTextsPool = new GameObject[CombatTexts];
		for (int i = 0; i < CombatTexts; i++)
		{
			// NewText returns a TextMeshProUGUI, so the pool keeps the text's GameObject, which
			// starts inactive.
			GameObject text = NewText(ctx.combatTextsPool.transform, "Combat Text " + i).gameObject;
			text.SetActive(false);
			ctx.combatTextsPool.combatTextsPool[i] = text;
		}
		// Set as the inspector would, so a text can show before the pool's Start.
		ctx.combatTextsPool.nextPoolItem = ctx.combatTextsPool.combatTextsPool[0];

		// Hidden until GameManager.ShowGameplay.
		ctx.adventure = Child(root, "Adventure");
		ctx.adventure.SetActive(false);
		Transform adventure = ctx.adventure.transform;
		// Both are children of the adventure root, so deactivating that root also hides the
		// vignette and the lite settings.
		ctx.vignette = NewSprite(adventure, "Vignette");
		ctx.settingsPopupLite = Child<SettingsPopupLite>(adventure, "Settings Lite");

		// The hand rests low on the screen; the class card's shake returns it to its local
		// (3.15, 2.30).
		Transform hand = Child(adventure, "Hand").transform;
		hand.localPosition = new Vector3(0f, -6.7f, 0f);
		// Three slots, matching the three spellCards indices that BuildCards, BuildHud and the
		// skill popup loop over.
		ctx.spellCards = new InventoryItemSkill[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject card = Child(hand, "Spell Card " + (i + 1));
			// The cards sit 1.5 apart on the hand's local y 2.3: i = 0, 1, 2 gives x = -3, -1.5,
			// 0. The class card follows at 3.15.
			card.transform.localPosition = new Vector3(-3f + i * 1.5f, 2.3f, 0f);
			// The card gets a SpriteRenderer holding an empty Sprite. BuildCards later reads this
			// renderer back with GetComponent as cardSkillSprite.
			card.AddComponent<SpriteRenderer>().sprite = new Sprite();
			card.AddComponent<BoxCollider2D>();
			ctx.spellCards[i] = card.AddComponent<InventoryItemSkill>();
		}
		GameObject classCard = Child(hand, "Class Card");
		classCard.transform.localPosition = new Vector3(3.15f, 2.3f, 0f);
		classCard.AddComponent<SpriteRenderer>().sprite = new Sprite();
		classCard.AddComponent<BoxCollider2D>();
		// The class card is built the same way as the spell cards but carries a ClassSkill
		// component instead of InventoryItemSkill.
		ctx.classSkillCard = classCard.AddComponent<ClassSkill>();
	}

	/// <summary>
	/// Needs CreateManagers to have filled ctx first. The builder's constructor reads
	/// ctx.cellsManager, ctx.gameManager and ctx.adventure right away.
	/// </summary>
	public static void Build(SceneContext ctx)
	{
		new AdventureBuilder(ctx).Build();
	}

	/// <summary>
	/// Makes count children named after their index. For example ("Pool Effect", 5) gives "Pool
	/// Effect 0" through "Pool Effect 4". A count of 0 returns an empty array.
	/// </summary>
	static ParticleSystem[] NewEffects(Transform parent, string name, int count)
	{
		ParticleSystem[] effects = new ParticleSystem[count];
		for (int i = 0; i < count; i++)
		{
			effects[i] = Child<ParticleSystem>(parent, name + " " + i);
		}
		return effects;
	}

	/// <summary>
	/// Holds what the parts of the adventure share while they are built.
	/// </summary>
	class AdventureBuilder
	{
		/// <summary>
		/// Set once in the constructor and never reassigned. cm and gm are shorthands for
		/// ctx.cellsManager and ctx.gameManager.
		/// </summary>
		SceneContext ctx;
		CellsManager cm;
		GameManager gm;
		Transform adventure;

		// The event popup, shared by every event card.
		CellContentEventPopup eventPopup;
		/// <summary>
		/// These texts, sprites and objects are filled only by BuildEventPopup and then copied by
		/// NewEvent into every cell's event card. They stay null until that method has run.
		/// </summary>
		TextMeshProUGUI eventName;
		TextMeshProUGUI eventDescription;
		TextMeshProUGUI eventDiceRoll;
		TextMeshProUGUI eventState0Text;
		TextMeshProUGUI eventState1Text;
		TextMeshProUGUI eventState2Text;
		TextMeshProUGUI eventTooltipHeader;
		TextMeshProUGUI eventTooltipDescription;
		SpriteRenderer eventDice;
		SpriteRenderer eventRewardIcon;
		SpriteRenderer eventPenaltyIcon;
		GameObject eventState0;
		GameObject eventState1;
		GameObject eventState2;
		GameObject eventTooltip;
		GameObject eventTooltipHighlight;
		GameObject eventButtonTry;
		GameObject eventButtonLeave;
		GameObject eventButtonFinish;

		// The note popup.
		CellContentNotePopup notePopup;
		/// <summary>
		/// Filled by BuildNotePopup and read by NewNote, so every note card writes into the same
		/// three texts.
		/// </summary>
		TextMeshProUGUI noteName;
		TextMeshProUGUI noteDescription;
		TextMeshProUGUI noteReward;

		// The shrine popup.
		CellContentShrinePopup shrinePopup;
		/// <summary>
		/// Filled by BuildShrinePopup and read by NewShrine for every cell's shrine card.
		/// </summary>
		SpriteRenderer shrineCard;
		SpriteRenderer shrineRewardIcon;
		SpriteRenderer shrinePenaltyIcon;
		Button shrineButtonYes;
		TextMeshProUGUI shrineButtonYesCaption;
		TextMeshProUGUI shrineName;
		TextMeshProUGUI shrineDescription;
		TextMeshProUGUI shrineReward;
		TextMeshProUGUI shrinePenalty;
		TextMeshProUGUI shrineDoubleEffect;

		/// <summary>
		/// Set by BuildSkillPopup. BuildBoard later gives it allCells, and NewSkill points each
		/// skill card at it.
		/// </summary>
		CellContentSkillPopup skillPopup;

		/// <summary>
		/// Copies the context's references at construction, so ctx.gameManager and ctx.adventure
		/// must be assigned before the builder is made.
		/// </summary>
		public AdventureBuilder(SceneContext ctx)
		{
			this.ctx = ctx;
			cm = ctx.cellsManager;
			gm = ctx.gameManager;
			adventure = ctx.adventure.transform;
		}

		/// <summary>
		/// The order matters. The popups come first because NewEvent, NewNote, NewShrine and
		/// NewSkill read their fields while the board is built. BuildBoard needs skillPopup to set
		/// its allCells. BuildCellsManager runs last, after the HUD and screens have set their own
		/// cm fields.
		/// </summary>
		public void Build()
		{
			BuildEventPopup();
			BuildNotePopup();
			BuildShrinePopup();
			BuildSkillPopup();
			BuildCards();
			BuildBoard();
			BuildHud();
			BuildSettingsLite();
			BuildScreens();
			BuildCellsManager();
		}

		// Popups: one of each kind, opened by whichever card was clicked.

		void BuildEventPopup()
		{
			// Starts inactive, so the popup stays hidden until a card opens it.
			GameObject panel = Child(adventure, "Event Popup");
			panel.SetActive(false);
			Transform t = panel.transform;
			eventPopup = panel.AddComponent<CellContentEventPopup>();
			// Dice: agility, strength, intellect; icons: gold, gems, health, mana, experience.
			eventPopup.diceSprites = NewSprites(3);
			eventPopup.rewardIconsSprites = NewSprites(5);
			eventPopup.penaltyIconsSprites = NewSprites(5);

			// The name, description and dice-roll texts lie directly on the panel. Each state
			// object carries its own text, and the reward and penalty states also carry an icon.
			eventName = NewText(t, "Name");
			eventDescription = NewText(t, "Description");
			eventDiceRoll = NewText(t, "Dice Roll");
			eventDice = NewSprite(t, "Dice");
			eventState0 = Child(t, "State Chance");
			eventState0Text = NewText(eventState0.transform, "Text");
			eventState1 = Child(t, "State Reward");
			eventState1Text = NewText(eventState1.transform, "Text");
			eventRewardIcon = NewSprite(eventState1.transform, "Icon");
			eventState2 = Child(t, "State Penalty");
			eventState2Text = NewText(eventState2.transform, "Text");
			eventPenaltyIcon = NewSprite(eventState2.transform, "Icon");
			eventTooltip = Child(t, "Tooltip");
			eventTooltipHeader = NewText(eventTooltip.transform, "Header");
			eventTooltipDescription = NewText(eventTooltip.transform, "Description");
			eventTooltipHighlight = NewSprite(t, "Tooltip Highlight").gameObject;

			// Try rolls the dice and Leave closes the popup. Only their GameObjects are stored,
			// and these are passed to every event card.
			eventButtonTry = NewButton(t, "Button Try", "run_button_try", eventPopup.RollDice).gameObject;
			eventButtonLeave = NewButton(t, "Button Leave", "run_button_leave", eventPopup.CloseEventPopup).gameObject;
			// After the roll: the card leaves the board, and a penalty may have cost the last health.
			Button finish = NewButton(t, "Button Finish", "run_button_finish", eventPopup.CloseEventPopup);
			// Finish runs the close callback passed to NewButton, then these two listeners in the
			// order they are added: remove the event card, then Lose.
			finish.onClick.AddListener(eventPopup.RemoveCellContentEvent);
			finish.onClick.AddListener(eventPopup.Lose);
			eventButtonFinish = finish.gameObject;
			// The tooltip button is not stored; only its click reaches ShowTooltip.
			NewButton(t, "Button Tooltip", "run_button_tooltip", eventPopup.ShowTooltip);
		}

		void BuildNotePopup()
		{
			GameObject panel = Child(adventure, "Note Popup");
			panel.SetActive(false);
			Transform t = panel.transform;
			notePopup = panel.AddComponent<CellContentNotePopup>();
			// Unlike the event popup, the note popup is given the game manager directly.
			notePopup.gameManager = gm;
			noteName = NewText(t, "Name");
			noteDescription = NewText(t, "Description");
			noteReward = NewText(t, "Reward");
			NewButton(t, "Button Close", "run_button_close", notePopup.CloseNotePopup);
		}

		void BuildShrinePopup()
		{
			GameObject panel = Child(adventure, "Shrine Popup");
			panel.SetActive(false);
			Transform t = panel.transform;
			shrinePopup = panel.AddComponent<CellContentShrinePopup>();
			// The shrine popup gets the effects manager directly, while its texts and icons go to
			// every shrine card through NewShrine.
			shrinePopup.vfxManager = ctx.vfxManager;
			// Gold, gems, health, mana, experience.
			shrinePopup.rewardIconsSprites = NewSprites(5);
			shrinePopup.penaltyIconsSprites = NewSprites(5);
			shrineName = NewText(t, "Name");
			shrineDescription = NewText(t, "Description");
			shrineCard = NewSprite(t, "Card");
			shrineReward = NewText(t, "Reward");
			shrineRewardIcon = NewSprite(t, "Reward Icon");
			shrinePenalty = NewText(t, "Penalty");
			shrinePenaltyIcon = NewSprite(t, "Penalty Icon");
			shrineDoubleEffect = NewLabel(t, "Double Effect", "run_shrine_double_effect");
			// This overload adds no callback and returns the caption through out. Pray is attached
			// afterwards, and both the button and its caption are shared with every shrine card.
			shrineButtonYes = NewButton(t, "Button Pray", "run_button_pray", out shrineButtonYesCaption);
			shrineButtonYes.onClick.AddListener(shrinePopup.Pray);
			NewButton(t, "Button Decline", "run_button_decline", shrinePopup.CloseShrinePopup);
		}

		void BuildSkillPopup()
		{
			GameObject panel = Child(adventure, "Skill Popup");
			panel.SetActive(false);
			Transform t = panel.transform;
			skillPopup = panel.AddComponent<CellContentSkillPopup>();
			skillPopup.cellsManager = cm;
			skillPopup.gameManager = gm;
			// The same array as ctx.spellCards, so the popup sees the actual cards in the hand.
			skillPopup.allSkills = ctx.spellCards;
			skillPopup.sourceAttackIcon = new Sprite();
			skillPopup.sourceHealthIcon = new Sprite();
			NewLabel(t, "Header", "run_skill_header");
			skillPopup.pickedSkillImage = NewImage(t, "Picked Spell");
			skillPopup.pickedSkillIconMain = NewSprite(t, "Picked Spell Icon");
			skillPopup.textPickedSkillMain = NewText(t, "Picked Spell Main");
			skillPopup.textPickedSkillMana = NewText(t, "Picked Spell Mana");
			skillPopup.textPickedSkillDescription = NewText(t, "Picked Spell Description");

			// The three slots of the hand: a click chooses the one the new spell replaces.
			skillPopup.handSkills = new GameObject[3];
			skillPopup.handSkillsIconMain = new SpriteRenderer[3];
			skillPopup.textHandSkillsMain = new TextMeshProUGUI[3];
			skillPopup.textHandSkillsMana = new TextMeshProUGUI[3];
			skillPopup.handSkillsSelected = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// The copy is needed because a for loop's variable is shared by every lambda made
				// in the loop. Capturing i directly would make each slot button call ChooseSlot(3)
				// after the loop ends.
				int slot = i;
				Button button = NewButton(t, "Slot " + (i + 1), null, () => skillPopup.ChooseSlot(slot));
				skillPopup.handSkills[i] = button.gameObject;
				skillPopup.handSkillsIconMain[i] = NewSprite(button.transform, "Icon");
				skillPopup.textHandSkillsMain[i] = NewText(button.transform, "Main");
				skillPopup.textHandSkillsMana[i] = NewText(button.transform, "Mana");
				skillPopup.handSkillsSelected[i] = NewSprite(button.transform, "Selected").gameObject;
			}

			// Take runs Approve, then ClosePopup, then the cells manager's UpdateCurtains, in the
			// order they are added.
			Button take = NewButton(t, "Button Take", "run_button_take", skillPopup.Approve);
			take.onClick.AddListener(skillPopup.ClosePopup);
			// The slot that took the spell loses its curtain.
			take.onClick.AddListener(cm.UpdateCurtains);
			NewButton(t, "Button Cancel", "run_button_cancel", skillPopup.ClosePopup);
			// The tooltip and its highlight are separate children, toggled together through
			// ToggleOnOffTooltip.
			skillPopup.tooltip = Child(t, "Tooltip");
			NewLabel(skillPopup.tooltip.transform, "Text", "run_skill_tooltip");
			skillPopup.tooltipHighlight = NewSprite(t, "Tooltip Highlight").gameObject;
			NewButton(t, "Button Tooltip", "run_button_tooltip", skillPopup.ToggleOnOffTooltip);
		}

		// The hand: three spell cards, the class card and the curtains over empty slots.

		void BuildCards()
		{
			// Needs the three cards made in CreateManagers. Each card gets its texts, icons,
			// effect, sibling references, hover checker and info tooltip.
			for (int i = 0; i < 3; i++)
			{
				InventoryItemSkill card = ctx.spellCards[i];
				Transform t = card.transform;
				card.cellsManager = cm;
				// Reads back the SpriteRenderer that CreateManagers added to the card.
				card.cardSkillSprite = card.GetComponent<SpriteRenderer>();
				card.textCardMana = NewText(t, "Mana");
				card.textCardMain = NewText(t, "Main");
				card.cardSkillIconMain = NewSprite(t, "Main Icon");
				card.sourceAttackIcon = new Sprite();
				card.sourceHealthIcon = new Sprite();
				card.VFXSelected = Child<ParticleSystem>(t, "Selected Effect");
				card.cardSkillCooldownSprite = NewSprite(t, "Cooldown Icon");
				card.textCardCooldown = NewText(t, "Cooldown");
				card.textCardStatus = NewText(t, "Status");
				// The other two cards: a card waiting for its target must not be sent to rest by
				// its own click.
				card.otherSkillCards = new InventoryItemSkill[2];
				// Fills the two-entry array with the cards whose index is not i. For i = 1, j = 0
				// goes to slot 0 and j = 2 goes to slot 1, giving {card 0, card 2}.
				int other = 0;
				for (int j = 0; j < 3; j++)
				{
					if (j != i)
					{
						card.otherSkillCards[other] = ctx.spellCards[j];
						other = other + 1;
					}
				}
				card.otherClassSkill = ctx.classSkillCard;
				card.sourceRevealEnemiesSprite = new Sprite();
				card.sourceRevealGoldSprite = new Sprite();
				card.sourceRevealGemsSprite = new Sprite();
				card.sourceRevealSpellsSprite = new Sprite();
				card.sourceRevealHealthSprite = new Sprite();
				card.sourceRevealManaSprite = new Sprite();
				card.sourceRevealTrapsSprite = new Sprite();
				card.sourceRevealExitSprite = new Sprite();
				// Two hex sprites and one sprite for the mighty-enemy variant, each made by
				// NewSprites.
				card.sourceHexSprites = NewSprites(2);
				card.sourceJabbawackMightyEnemySprites = NewSprites(1);

				// Spell cards use the dedicated CursorHoverCheckerSkill, which knows the card and
				// the cells manager, instead of the plain HoverCursor helper used for the class
				// card and content cards.
				card.gameObject.tag = "magic";
				CursorHoverCheckerSkill hover = card.gameObject.AddComponent<CursorHoverCheckerSkill>();
				hover.cursorManager = ctx.cursorManager;
				hover.cellsManager = cm;
				hover.skillCard = card;

				// A separate child with its own collider, so hovering or clicking the info area
				// reaches InventoryItemSkillExtraTooltip rather than the card itself.
				GameObject info = Child(t, "Info");
				info.AddComponent<BoxCollider2D>();
				InventoryItemSkillExtraTooltip extra = info.AddComponent<InventoryItemSkillExtraTooltip>();
				extra.cellsManager = cm;
				extra.parentInventoryItemSkill = card;
			}

			ClassSkill classCard = ctx.classSkillCard;
			Transform c = classCard.transform;
			classCard.cellsManager = cm;
			classCard.cardSkillSprite = classCard.GetComponent<SpriteRenderer>();
			classCard.cardSkillIconMain = NewSprite(c, "Class Icon");
			classCard.VFXSelected = Child<ParticleSystem>(c, "Selected Effect");
			classCard.cardSkillCooldownSprite = NewSprite(c, "Cooldown Icon");
			classCard.textCardCooldown = NewText(c, "Cooldown");
			classCard.textCardStatus = NewText(c, "Status");
			// The class card's siblings are all three spell cards, held as the very array in ctx.
			classCard.otherSkillCards = ctx.spellCards;
			classCard.sourceRevealKeySprite = new Sprite();
			// Six class icon sprites.
			classCard.sourceClassIconSprites = NewSprites(6);
			HoverCursor(classCard.gameObject, "magic", ctx.cursorManager);
			// The class card's info child mirrors the spell cards', using ClassSkillExtraTooltip.
			GameObject classInfo = Child(c, "Info");
			classInfo.AddComponent<BoxCollider2D>();
			ClassSkillExtraTooltip classExtra = classInfo.AddComponent<ClassSkillExtraTooltip>();
			classExtra.cellsManager = cm;
			classExtra.parentClassSkill = classCard;
		}

		// The board: Columns x Rows cells, allCells[0] the bottom middle one at the entrance.

		void BuildBoard()
		{
			Transform board = Child(adventure, "Board").transform;
			Cell[,] grid = new Cell[Columns, Rows];
			List<Cell> cells = new List<Cell>();
			// The entrance cell (column 2, row 0) is made first, so it gets index 0 in allCells.
			// The loop below then skips it because its grid slot is no longer null.
			grid[Columns / 2, 0] = NewCell(board, cells.Count, Columns / 2, 0);
			cells.Add(grid[Columns / 2, 0]);
			for (int row = 0; row < Rows; row++)
			{
				for (int column = 0; column < Columns; column++)
				{
					if (grid[column, row] == null)
					{
						// The remaining cells are indexed row by row from the bottom: (0,0) = 1,
						// (1,0) = 2, (3,0) = 3, (4,0) = 4, (0,1) = 5, and so on up to (4,4) = 24.
						grid[column, row] = NewCell(board, cells.Count, column, row);
						cells.Add(grid[column, row]);
					}
				}
			}
			cm.allCells = cells.ToArray();

			// Neighbours share a side.
			for (int row = 0; row < Rows; row++)
			{
				for (int column = 0; column < Columns; column++)
				{
					// Neighbours are listed as left, right, below, above, skipping any that would
					// fall off the grid. Corner (0,0) gets two: (1,0) and (0,1). An edge cell gets
					// three and an inner cell gets four.
					List<Cell> around = new List<Cell>();
					if (column > 0)
					{
						around.Add(grid[column - 1, row]);
					}
					if (column < Columns - 1)
					{
						around.Add(grid[column + 1, row]);
					}
					if (row > 0)
					{
						around.Add(grid[column, row - 1]);
					}
					if (row < Rows - 1)
					{
						around.Add(grid[column, row + 1]);
					}
					grid[column, row].cellsAround = around.ToArray();
				}
			}

			// This must follow the assignment of cm.allCells. Every cell's key and quest item card
			// receives the same full array.
			for (int i = 0; i < cm.allCells.Length; i++)
			{
				cm.allCells[i].cellContentKey.GetComponent<CellContentKey>().allCells = cm.allCells;
				cm.allCells[i].cellContentQuestItem.GetComponent<CellContentQuestItem>().allCells = cm.allCells;
			}
			// The skill popup shares the same cells array.
			skillPopup.allCells = cm.allCells;

			// Leaving by the entrance ends the run with its summary.
			GameObject entrance = NewClickable(adventure, "Entrance");
			// Sits apart from the grid, below the board, at local (1.6, -4.2).
			entrance.transform.localPosition = new Vector3(1.6f, -4.2f, 0f);
			HoverCursor(entrance, "hand", ctx.cursorManager);
			NewLabel(entrance.transform, "Caption", "run_entrance");
			// cm.entrance holds the component and gets the cells manager back.
			cm.entrance = entrance.AddComponent<CellContentEntrance>();
			cm.entrance.cellsManager = cm;
		}

		Cell NewCell(Transform board, int index, int column, int row)
		{
			GameObject go = Child(board, "Cell " + index);
			// x = (column - 2) * 1.3 and y = -2.6 + row * 1.5. Column 0, row 0 lands at (-2.6,
			// -2.6), the entrance cell at (0, -2.6), and column 4, row 4 at (2.6, 3.4).
			go.transform.localPosition = new Vector3((column - Columns / 2) * 1.3f, -2.6f + row * 1.5f, 0f);
			go.AddComponent<BoxCollider2D>();
			Cell cell = go.AddComponent<Cell>();
			// The cell's own hover checker and "hand" tag are separate from those of its content
			// cards.
			go.tag = "hand";
			CursorHoverCheckerCell hover = go.AddComponent<CursorHoverCheckerCell>();
			hover.cursorManager = ctx.cursorManager;
			hover.thisCell = cell;
			cell.cellsManager = cm;
			// Every cell shares the hand's arrays rather than holding copies.
			cell.skillCards = ctx.spellCards;
			cell.classSkillCard = ctx.classSkillCard;

			Transform t = go.transform;
			cell.cellBottom = NewSprite(t, "Bottom").gameObject;
			cell.cellShadow = NewSprite(t, "Shadow").gameObject;
			SpriteRenderer top = NewSprite(t, "Top");
			// The dissolve material; each run sets the adventure's own (ResetCell reads _Progress).
			top.sharedMaterial = new Material();
			cell.cellTop = top.gameObject;
			SpriteRenderer blocked = NewSprite(t, "Blocked Sign");
			// The renderer exists but starts disabled, so the sign is hidden.
			blocked.enabled = false;
			cell.cellBlockedSign = blocked.gameObject;
			cell.spriteRendererRevealIcon = Child<SpriteRenderer>(t, "Reveal Icon");
			cell.textCurrentFloor = NewText(t, "Floor");

			// The key and quest item cards must be created before the enemy, because NewEnemy
			// copies cell.cellContentKey and cell.cellContentQuestItem. Creating them later would
			// leave the enemy holding nulls.
			cell.cellContentExit = NewExit(cell);
			cell.cellContentKey = NewKey(cell);
			cell.cellContentQuestItem = NewQuestItem(cell);
			cell.cellContentEnemy = NewEnemy(cell);
			cell.cellContentCoins = NewCoins(cell);
			cell.cellContentHealth = NewHealth(cell);
			cell.cellContentMana = NewMana(cell);
			cell.cellContentGems = NewGems(cell);
			cell.cellContentEvent = NewEvent(cell);
			cell.cellContentTrap = NewTrap(cell);
			cell.cellContentNote = NewNote(cell);
			cell.cellContentShrine = NewShrine(cell);
			cell.cellContentSkill = NewSkill(cell);
			cell.cellContentAreaEffect = NewAreaEffect(cell);
			return cell;
		}

		// A content card: hidden until the floor deals it, clicked through its own collider.
		GameObject NewContent(Cell cell, string name)
		{
			// The content card is a child of its cell, so it moves and hides with the cell.
			GameObject go = NewClickable(cell.transform, name);
			go.SetActive(false);
			return go;
		}

		GameObject NewExit(Cell cell)
		{
			GameObject go = NewContent(cell, "Exit");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentExit exit = go.AddComponent<CellContentExit>();
			exit.cellsManager = cm;
			exit.lockSprite = NewSprite(go.transform, "Lock").gameObject;
			exit.closedIconSprite = NewSprite(go.transform, "Closed Icon").gameObject;
			exit.openIconSprite = NewSprite(go.transform, "Open Icon").gameObject;
			exit.textFloor = NewText(go.transform, "Floor");
			// These tooltip fields take string keys rather than display text.
			exit.tooltipHeader = "tooltip_content_exit_header";
			exit.contentDescription = "tooltip_content_exit_description";
			return go;
		}

		GameObject NewKey(Cell cell)
		{
			GameObject go = NewContent(cell, "Key");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentKey key = go.AddComponent<CellContentKey>();
			key.parentCell = cell;
			key.cellsManager = cm;
			key.tooltipHeader = "tooltip_content_key_header";
			key.contentDescription = "tooltip_content_key_description";
			return go;
		}

		GameObject NewQuestItem(Cell cell)
		{
			GameObject go = NewContent(cell, "Quest Item");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentQuestItem questItem = go.AddComponent<CellContentQuestItem>();
			questItem.parentCell = cell;
			questItem.gameManager = gm;
			questItem.cellsManager = cm;
			questItem.tooltipHeader = "tooltip_content_questitem_header";
			questItem.contentDescription = "tooltip_content_questitem_description";
			return go;
		}

		GameObject NewEnemy(Cell cell)
		{
			GameObject go = NewContent(cell, "Enemy");
			Transform t = go.transform;
			// Enemies get the "sword" tag and CursorHoverCheckerEnemy. That checker is given the
			// spell cards and class card, unlike the HoverCursor helper the other content cards
			// use.
			go.tag = "sword";
			CursorHoverCheckerEnemy hover = go.AddComponent<CursorHoverCheckerEnemy>();
			hover.cursorManager = ctx.cursorManager;
			hover.skillCards = ctx.spellCards;
			hover.classCard = ctx.classSkillCard;
			CellContentEnemy enemy = go.AddComponent<CellContentEnemy>();
			enemy.cellsManager = cm;
			enemy.parentCell = cell;
			enemy.gameManager = gm;
			// Uses the content object's own SpriteRenderer rather than adding a child sprite.
			enemy.enemySpriteRenderer = go.GetComponent<SpriteRenderer>();
			enemy.textEnemyHealth = NewText(t, "Health");
			enemy.textEnemyAttack = NewText(t, "Attack");
			// Empty until a trait fills them (UpdateEnemyContentUI).
			enemy.enemyAbilityIcon1 = Child<SpriteRenderer>(t, "Ability Icon 1").gameObject;
			enemy.enemyAbilityIcon2 = Child<SpriteRenderer>(t, "Ability Icon 2").gameObject;
			enemy.skillCards = ctx.spellCards;
			enemy.classSkillCard = ctx.classSkillCard;
			enemy.VFXSleep = Child<ParticleSystem>(t, "Sleep Effect");
			enemy.VFXBoss = Child<ParticleSystem>(t, "Boss Effect");
			// The enemy references the same key and quest item objects as its cell.
			enemy.cellContentKey = cell.cellContentKey;
			enemy.cellContentQuestItem = cell.cellContentQuestItem;
			// Only a header key is set here; no contentDescription is assigned for enemies.
			enemy.tooltipHeader = "tooltip_content_enemy_header";
			return go;
		}

		GameObject NewCoins(Cell cell)
		{
			GameObject go = NewContent(cell, "Coins");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentCoins coins = go.AddComponent<CellContentCoins>();
			coins.parentCell = cell;
			coins.cellsManager = cm;
			coins.gameManager = gm;
			// Three coin sprites. Health, mana and gems below follow the same pattern: three
			// sprites plus an amount text.
			coins.coinsSprites = NewSprites(3);
			coins.textCoinsAmount = NewText(go.transform, "Amount");
			coins.tooltipHeader = "tooltip_content_coins_header";
			coins.contentDescription = "tooltip_content_coins_description";
			return go;
		}

		GameObject NewHealth(Cell cell)
		{
			GameObject go = NewContent(cell, "Health");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentHealth health = go.AddComponent<CellContentHealth>();
			health.parentCell = cell;
			health.cellsManager = cm;
			health.healthSprites = NewSprites(3);
			health.textHealthAmount = NewText(go.transform, "Amount");
			health.tooltipHeader = "tooltip_content_health_header";
			health.contentDescription = "tooltip_content_health_description";
			return go;
		}

		GameObject NewMana(Cell cell)
		{
			GameObject go = NewContent(cell, "Mana");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentMana mana = go.AddComponent<CellContentMana>();
			mana.parentCell = cell;
			mana.cellsManager = cm;
			mana.manaSprites = NewSprites(3);
			mana.textManaAmount = NewText(go.transform, "Amount");
			mana.tooltipHeader = "tooltip_content_mana_header";
			mana.contentDescription = "tooltip_content_mana_description";
			return go;
		}

		GameObject NewGems(Cell cell)
		{
			GameObject go = NewContent(cell, "Gems");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentGems gems = go.AddComponent<CellContentGems>();
			gems.parentCell = cell;
			gems.cellsManager = cm;
			gems.gameManager = gm;
			gems.gemsSprites = NewSprites(3);
			gems.textGemsAmount = NewText(go.transform, "Amount");
			gems.tooltipHeader = "tooltip_content_gems_header";
			gems.contentDescription = "tooltip_content_gems_description";
			return go;
		}

		GameObject NewEvent(Cell cell)
		{
			GameObject go = NewContent(cell, "Event");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentEvent cellEvent = go.AddComponent<CellContentEvent>();
			cellEvent.gameManager = gm;
			cellEvent.cellsManager = cm;
			cellEvent.parentCell = cell;
			// All 25 event cards point at this one popup and its texts, so the popup shows
			// whichever card filled it last.
			cellEvent.adventureEventPopupScript = eventPopup;
			cellEvent.adventureEventPopup = eventPopup.gameObject;
			cellEvent.textEventName = eventName;
			cellEvent.textEventDescription = eventDescription;
			cellEvent.textDiceRollValue = eventDiceRoll;
			cellEvent.textState0Description = eventState0Text;
			cellEvent.textState1Description = eventState1Text;
			cellEvent.textState2Description = eventState2Text;
			cellEvent.textTooltipHeader = eventTooltipHeader;
			cellEvent.textTooltipDescription = eventTooltipDescription;
			cellEvent.eventPopupDiceSpriteRenderer = eventDice;
			cellEvent.eventPopupState0 = eventState0;
			cellEvent.eventPopupState1 = eventState1;
			cellEvent.eventPopupState2 = eventState2;
			cellEvent.tooltip = eventTooltip;
			cellEvent.tooltipHighlight = eventTooltipHighlight;
			cellEvent.eventPopupButtonTry = eventButtonTry;
			cellEvent.eventPopupButtonLeave = eventButtonLeave;
			cellEvent.eventPopupButtonFinish = eventButtonFinish;
			cellEvent.eventPopupRewardIcon = eventRewardIcon;
			cellEvent.eventPopupPenaltyIcon = eventPenaltyIcon;
			cellEvent.tooltipHeader = "tooltip_content_event_header";
			cellEvent.contentDescription = "tooltip_content_event_description";
			return go;
		}

		GameObject NewTrap(Cell cell)
		{
			GameObject go = NewContent(cell, "Trap");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentTrap trap = go.AddComponent<CellContentTrap>();
			trap.cellsManager = cm;
			trap.parentCell = cell;
			// The trap uses its own renderer, and no tooltip keys are set for it.
			trap.trapSpriteRenderer = go.GetComponent<SpriteRenderer>();
			trap.textTrapManacost = NewText(go.transform, "Manacost");
			trap.skillCards = ctx.spellCards;
			return go;
		}

		GameObject NewNote(Cell cell)
		{
			GameObject go = NewContent(cell, "Note");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentNote note = go.AddComponent<CellContentNote>();
			note.gameManager = gm;
			note.cellsManager = cm;
			note.parentCell = cell;
			// Note cards get only the popup's GameObject and texts. The close button wired in
			// BuildNotePopup handles closing.
			note.adventureNotePopup = notePopup.gameObject;
			note.textNoteName = noteName;
			note.textNoteDescription = noteDescription;
			note.textNoteReward = noteReward;
			note.tooltipHeader = "tooltip_content_note_header";
			note.contentDescription = "tooltip_content_note_description";
			return go;
		}

		GameObject NewShrine(Cell cell)
		{
			GameObject go = NewContent(cell, "Shrine");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentShrine shrine = go.AddComponent<CellContentShrine>();
			shrine.gameManager = gm;
			shrine.cellsManager = cm;
			shrine.parentCell = cell;
			shrine.shrineCellContentSpriteRenderer = go.GetComponent<SpriteRenderer>();
			shrine.adventureShrinePopupScript = shrinePopup;
			shrine.adventureShrinePopup = shrinePopup.gameObject;
			shrine.shrinePopupCardSpriteRenderer = shrineCard;
			shrine.shrinePopupRewardIcon = shrineRewardIcon;
			shrine.shrinePopupPenaltyIcon = shrinePenaltyIcon;
			// All shrine cards share one Pray button and its caption text.
			shrine.buttonYes = shrineButtonYes;
			shrine.textButtonYes = shrineButtonYesCaption;
			shrine.textShrineName = shrineName;
			shrine.textShrineDescription = shrineDescription;
			shrine.textShrineReward = shrineReward;
			shrine.textShrinePenalty = shrinePenalty;
			shrine.textDoubleEffect = shrineDoubleEffect;
			shrine.tooltipHeader = "tooltip_content_shrine_header";
			shrine.contentDescription = "tooltip_content_shrine_description";
			return go;
		}

		GameObject NewSkill(Cell cell)
		{
			GameObject go = NewContent(cell, "Skill");
			HoverCursor(go, "hand", ctx.cursorManager);
			CellContentSkill skill = go.AddComponent<CellContentSkill>();
			skill.cellsManager = cm;
			// The skill card only needs the shared skill popup, the manager and its cell; the
			// popup holds the hand slots.
			skill.skillPopupScript = skillPopup;
			skill.parentCell = cell;
			skill.tooltipHeader = "tooltip_content_skill_header";
			skill.contentDescription = "tooltip_content_skill_description";
			return go;
		}

		GameObject NewAreaEffect(Cell cell)
		{
			GameObject go = NewContent(cell, "Area Effect");
			// The area-effect card uses the "magnifier" cursor instead of "hand".
			HoverCursor(go, "magnifier", ctx.cursorManager);
			CellContentAreaEffect areaEffect = go.AddComponent<CellContentAreaEffect>();
			areaEffect.cellsManager = cm;
			areaEffect.spriteRendererCardArea = go.GetComponent<SpriteRenderer>();
			areaEffect.spriteRendererIconCounter = NewSprite(go.transform, "Counter Icon");
			areaEffect.textCardCounter = NewText(go.transform, "Counter");
			areaEffect.textCardFloor = NewText(go.transform, "Floor");
			return go;
		}

		// The hero's values on the adventure screen, the curtains of the hand.

		void BuildHud()
		{
			Transform hud = Child(adventure, "HUD").transform;
			cm.textPlayerName = NewText(hud, "Hero Name");
			cm.faceSpriteRenderer = NewSprite(hud, "Face");
			cm.faceSprites = NewSprites(3);
			NewLabel(hud, "Health Label", "run_hud_health");
			cm.textPlayerHealth = NewText(hud, "Health");
			NewLabel(hud, "Mana Label", "run_hud_mana");
			cm.textPlayerMana = NewText(hud, "Mana");
			NewLabel(hud, "Attack Label", "run_hud_attack");
			cm.textPlayerAttack = NewText(hud, "Attack");
			// The armor text is a child of the badge, and the badge starts inactive.
			cm.armorBadge = NewSprite(hud, "Armor Badge").gameObject;
			cm.textPlayerArmor = NewText(cm.armorBadge.transform, "Armor");
			cm.armorBadge.SetActive(false);

			// The hand is the spell cards' parent. Since the curtains share that parent and copy
			// each card's local position, curtain i sits exactly over spell card i.
			Transform hand = ctx.spellCards[0].transform.parent;
			cm.skillCurtains = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				SpriteRenderer curtain = NewSprite(hand, "Curtain " + (i + 1));
				curtain.transform.localPosition = ctx.spellCards[i].transform.localPosition;
				cm.skillCurtains[i] = curtain.gameObject;
			}
		}

		// The settings within a run: volumes and exit, behind a button that popups hide.
		void BuildSettingsLite()
		{
			SettingsPopupLite lite = ctx.settingsPopupLite;
			lite.gameManager = gm;
			lite.soundManager = ctx.soundManager;
			GameObject panel = Child(lite.transform, "Settings Lite Popup");
			// The open button has no callback of its own. Clicks reach OpenCloseUIPopup on the
			// popup that NewPopup links to this button and panel.
			Button open = NewButton(lite.transform, "Settings Button", "run_button_settings");
			OpenCloseUIPopups popup = NewPopup(open.gameObject, panel);
			open.onClick.AddListener(popup.OpenCloseUIPopup);
			lite.settingsLiteButton = open.gameObject;

			Transform t = panel.transform;
			lite.textMusicVolume = NewText(t, "Music Volume");
			// Each slider gets two callbacks: one updates its volume text, the other sets the
			// sound manager's volume.
			lite.sliderMusic = NewVolumeSlider(t, "Music Slider", lite.UpdateMusicVolumeText, ctx.soundManager.SetMusicVolume);
			lite.textEffectsVolume = NewText(t, "Effects Volume");
			lite.sliderEffects = NewVolumeSlider(t, "Effects Slider", lite.UpdateEffectsVolumeText, ctx.soundManager.SetSFXVolume);
			NewButton(t, "Button Exit", "run_button_exit", lite.ExitGame);
			// The volumes are kept when the popup closes.
			Button close = NewButton(t, "Button Close", "run_button_back", popup.OpenCloseUIPopup);
			// Close toggles the popup first, then runs SaveData.
			close.onClick.AddListener(gm.SaveData);
		}

		// What also shows over the menu, so it sits outside the adventure root.
		void BuildScreens()
		{
			Transform root = ctx.root.transform;

			// Created under the scene root rather than the adventure root, so the menu can show it
			// too. It starts hidden.
			GameObject tooltip = Child(root, "Tooltip");
			cm.tooltip = tooltip;
			cm.textTooltipHeader = NewText(tooltip.transform, "Header");
			cm.textTooltipDescription = NewText(tooltip.transform, "Description");
			tooltip.SetActive(false);

			cm.fadeSpriteRenderer = NewSprite(root, "Fade");
			// The fade starts black and inactive. The artifact fade also starts inactive, with its
			// default color.
			cm.fadeSpriteRenderer.color = Color.black;
			cm.fadeSpriteRenderer.gameObject.SetActive(false);
			cm.artifactFadeSpriteRenderer = NewSprite(root, "Artifact Fade");
			cm.artifactFadeSpriteRenderer.gameObject.SetActive(false);

			// Stays up over the map after a run until closed; closing it may show what the run
			// unlocked.
			GameObject summary = Child(root, "Summary");
			Transform s = summary.transform;
			cm.summaryScreen = summary;
			cm.textSummaryHeader = NewText(s, "Header");
			cm.textSummaryFloor = NewText(s, "Floor");
			cm.textSummaryKills = NewText(s, "Kills");
			cm.textSummaryExperience = NewText(s, "Experience");
			cm.textSummaryCoins = NewText(s, "Coins");
			cm.textSummaryGems = NewText(s, "Gems");
			cm.textSummaryScore = NewText(s, "Score");
			cm.summaryChestSpriteRenderer = NewSprite(s, "Chest");
			cm.textSummaryChest = NewText(s, "Chest Text");
			// Continue runs HideSummaryScreen, then ShowNewContentPopup on
			// ctx.tutorialNewContentPopup, which must already be set.
			Button close = NewButton(s, "Button Close", "run_button_continue", cm.HideSummaryScreen);
			close.onClick.AddListener(ctx.tutorialNewContentPopup.ShowNewContentPopup);
			summary.SetActive(false);

			// Theme 0 plays in the menu, 1 to 5 in the adventures of those tiers.
			Transform music = Child(root, "Music").transform;
			// Six looping sources, each with a new, empty AudioClip.
			cm.musicThemes = new AudioSource[6];
			for (int i = 0; i < 6; i++)
			{
				AudioSource theme = Child<AudioSource>(music, "Theme " + i);
				theme.clip = new AudioClip();
				theme.loop = true;
				cm.musicThemes[i] = theme;
			}
			// The menu theme plays on awake, as its source is set up in the scene.
			cm.musicThemes[0].Play();
		}

		void BuildCellsManager()
		{
			// Runs last and only copies references. All of them, including the vignette and combat
			// texts from CreateManagers, must exist by now.
			cm.gameManager = gm;
			cm.tasksManager = ctx.tasksManager;
			cm.soundManager = ctx.soundManager;
			cm.vfxManager = ctx.vfxManager;
			cm.cursorManager = ctx.cursorManager;
			cm.settingsPopupLite = ctx.settingsPopupLite;
			cm.combatTextsPool = ctx.combatTextsPool;
			cm.allSkillCards = ctx.spellCards;
			cm.classSkillCard = ctx.classSkillCard;
			cm.classSkills = ctx.classSkills;
			// One sprite for each of the 22 enemy abilities, plus three rummage card sprites.
			cm.enemyAbilitySprites = NewSprites(EnemyAbilities);
			cm.spritesCardsRummage = NewSprites(3);
			// The random spell's trap comes from every kind of trap.
			cm.contentTrapsJabbawack = ctx.traps;
			cm.vignetteSpriteRenderer = ctx.vignette;
			// Fifteen chest sprites.
			cm.chestsSprites = NewSprites(15);
		}
	}
}
