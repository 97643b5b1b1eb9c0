/*
 * Plays the menu through the scene built by SceneTest, pressing buttons by their object paths and
 * reading back GameManager fields, the shown texts and the save. FinishFirstTimeFlow and
 * IdentifyFreeChest bring each test to the open menu, with a sword in the bag if needed. Several
 * tests call Start a second time on the same save folder to check what the save brings back. The
 * expected numbers are the game's own rules traced by hand, so a change to prices, stats or task
 * order must update them here.
 */
using System.Text.RegularExpressions;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu's jobs played through the scene, then the rules they rest on.
public class MenuTests : SceneTest
{
	/// <summary>
	/// Read through ctx on every use, so after a second Start it points at the rebuilt scene's
	/// GameManager rather than the old one.
	/// </summary>
	GameManager gm { get { return ctx.gameManager; } }

	// The first-time flow with the choices it starts on: English, the first look, faith and class.
	void FinishFirstTimeFlow()
	{
		// The order follows the popups. Each Accept FTUE opens the next popup, and the closed
		// tooltip then shows the top bar, as the first-time flow test checks step by step.
		Click("Localization Popup/Panel/Accept FTUE");
		Click("Look Popup/Panel/Accept FTUE");
		Click("Religion Popup/Panel/Accept FTUE");
		Click("Class Popup/Panel/Accept FTUE");
		Click("Tutorial Tooltip Popup/Button Close");
	}

	// A free chest of the type (0 weapon, 1 armor, 2 helmet), as a tutorial task grants it, opened
	// from the first slot.
	void IdentifyFreeChest(int type)
	{
		// The tests expect the new chest in chests[0] behind Chest Slot 1. Identifying it costs
		// nothing, so this works with zero gems. Closing the identified popup leaves the menu
		// ready for the next call.
		ctx.chestsManager.AddFTUEChest(type);
		Click("Chest Slot 1/Button Open");
		Click("Unidentified Item Popup/Panel/Button Identify");
		Click("Identified Item Popup/Panel/Close Button");
	}

	/// <summary>
	/// Looked up again on each call, so it reflects the bag's current order after an item leaves
	/// it. In these tests inventory 0 holds the weapons.
	/// </summary>
	GameObject BagCard(int inventory, int index)
	{
		return ctx.inventories[inventory].inventoryDisplay.itemDisplays[index].gameObject;
	}

	/// <summary>
	/// Searches only under the given card, because every card has children with the same names and
	/// a global Find would return the first active one.
	/// </summary>
	static bool ClickChild(GameObject card, string child)
	{
		return Engine.Click(card.transform.Find(child).gameObject);
	}

	/// <summary>
	/// The fields are written directly, so UpdateTexts is needed for the shown counters to match
	/// them.
	/// </summary>
	void SetWealth(int coins, int gems)
	{
		gm.coins = coins;
		gm.gems = gems;
		gm.UpdateTexts();
	}

	/// <summary>
	/// The most recent clip that AudioSource recorded as played.
	/// </summary>
	static AudioClip LastSound()
	{
		return AudioSource.played[AudioSource.played.Count - 1];
	}

	[Fact]
	public void RestartBringsBackPlayerTasksChestsAndInventories()
	{
		// Makes choices that differ from the defaults (second gender, second class) and an
		// equipped weapon, so the restart can tell what was saved from what was reset.
		Start();
		Click("Localization Popup/Panel/Accept FTUE");
		// Buttons count from 1 and ids from 0: Gender 2 becomes playerGenderId 1.
		Click("Button Gender 2");
		Click("Look Popup/Panel/Accept FTUE");
		Click("Religion Popup/Panel/Accept FTUE");
		Click("Class Popup/Panel/Class 1");
		Click("Class Popup/Panel/Accept FTUE");
		Click("Tutorial Tooltip Popup/Button Close");
		// The briefing scroll moves task 0 to 1, which is why the restart below shows Claim for
		// it.
		Click("Briefing Scroll");
		IdentifyFreeChest(0);
		Click("Button Inventory");
		ClickChild(BagCard(0, 0), "Button Equip");
		InventoryItem worn = ctx.inventories[0].equippedItem[0];
		int attack = gm.playerATKMax;
		// An unopened helmet chest is left in the first slot, which chests[0] must still hold
		// after the restart.
		ctx.chestsManager.AddFTUEChest(2);

		// No Dispose in between, so the save folder is the same and the new scene loads what the
		// first one saved.
		Start();

		Assert.True(gm.isTutorialFinished);
		Assert.False(Find("Localization Popup/Panel").activeSelf);
		Assert.True(gm.UIBottomBar.activeSelf && gm.UICore.activeSelf);
		Assert.Equal(1, gm.playerGenderId);
		Assert.Equal(1, gm.playerClassId);
		Assert.Same(gm.playerFemaleSpriteReferences[0], gm.playerBodySpriteRenderer.sprite);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[0]);
		Assert.Equal("Claim", Text("Task 0/Button Claim/Indicator"));
		Assert.Equal(Chest.Type.Helmet, ctx.chestsManager.chests[0].chestType);
		Assert.True(Find("Chest Slot 1/Button Open").activeInHierarchy);
		Assert.Equal(worn.referenceID, ctx.inventories[0].equippedItem[0].referenceID);
		Assert.Equal(worn.itemATKMax, ctx.inventories[0].equippedItem[0].itemATKMax);
		// One equipment card and an empty bag show that the sword came back as worn only, not also
		// as a bag item.
		Assert.Single(ctx.inventories[0].equipmentDisplay.itemDisplays);
		Assert.Empty(ctx.inventories[0].items);
		Assert.Equal(attack, gm.playerATKMax);
	}

	[Fact]
	public void RussianRebuildsMenuJournalTasksAndInventoryTextsAndIsKept()
	{
		Start();
		FinishFirstTimeFlow();
		IdentifyFreeChest(0);
		Click("Button Settings");
		Click("Settings Page/Button Language");
		// The highlights below are indexed 0 for English and 1 for Russian.
		Click("Button Russian");

		Assert.Equal("Russian", gm.localizationLanguage);
		Assert.True(ctx.localizationController.localizationHighlight[1].enabled);
		Assert.False(ctx.localizationController.localizationHighlight[0].enabled);
		Assert.Equal("Задания", Text("Button Tasks/Caption"));
		Assert.Equal("Сила: 1", gm.textStatStrength.text);
		Assert.Equal("Инструктаж", Text("Task 0/Name"));
		Assert.Equal("Выполнено заданий: 0%", Text("Tasks Page/Total Progress"));
		Assert.Equal("Старый склеп", Text("Adventure 1/Content/Quest Header"));
		Assert.Equal("Ржавый меч", ctx.inventories[0].inventoryDisplay.itemDisplays[0].textItemName.text.Trim());
		Assert.Equal("Музыка: 80%", ctx.settingsPopup.textMusicVolume.text);
		// Every text on screen reads as words, none as a raw key.
		foreach (GameObject go in Engine.Objects())
		{
			// Only active TMP texts are checked. The pattern matches two or more lowercase-letter
			// or digit groups joined by underscores, which is how an untranslated key would
			// appear.
			TMP_Text text = go.GetComponent<TMP_Text>();
			if (go.activeInHierarchy && text != null && text.text != null)
			{
				Assert.False(Regex.IsMatch(text.text.Trim(), "^[a-z0-9]+(_[a-z0-9]+)+$"), Engine.PathOf(go) + " = " + text.text);
			}
		}

		// The language survives the restart through the save, not only through
		// LocalizationManager's state.
		Start();

		Assert.Equal("Russian", LocalizationManager.Language);
		Assert.True(ctx.localizationController.localizationHighlight[1].enabled);
		Assert.Equal("Задания", Text("Button Tasks/Caption"));
		Assert.Equal("Инструктаж", Text("Task 0/Name"));
	}

	[Fact]
	public void LookSetsGenderAndRaceOnTheHero()
	{
		Start();
		Click("Localization Popup/Panel/Accept FTUE");
		// Accepting the language is what opens the look popup.
		Assert.True(Find("Look Popup/Panel").activeInHierarchy);

		// Button Race 3 gives playerRaceId 2. Body sprites, eye animators and underwear sprites
		// are all indexed by that race id.
		Click("Button Gender 2");
		Click("Button Race 3");

		Assert.Equal(1, gm.playerGenderId);
		Assert.Equal(2, gm.playerRaceId);
		Assert.Same(gm.playerFemaleSpriteReferences[2], gm.playerBodySpriteRenderer.sprite);
		Assert.Same(gm.eyesFemaleAnimatorReferences[2], gm.eyesAnimator.runtimeAnimatorController);
		Assert.True(Find("Shadow Female").activeSelf && !Find("Shadow Male").activeSelf);
		// Nothing is worn on the body, so a female hero shows the underwear of her race.
		Assert.Same(gm.underwearSprites[2], gm.underwearSpriteRenderer.sprite);
		Assert.True(Find("Button Gender 2/Highlight").GetComponent<SpriteRenderer>().enabled);
		Assert.False(Find("Button Gender 1/Highlight").GetComponent<SpriteRenderer>().enabled);
		Assert.True(Find("Button Race 3/Highlight").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("Appearance: <color=#bbfff7>Orc, female</color>", gm.textCurrentGenderRace.text);

		// Switching back to male keeps the race (index 2) but clears the underwear sprite.
		Click("Button Gender 1");

		Assert.Same(gm.playerMaleSpriteReferences[2], gm.playerBodySpriteRenderer.sprite);
		Assert.Null(gm.underwearSpriteRenderer.sprite);
	}

	[Fact]
	public void FirstReligionRaisesLuckAndEachOpensItsTab()
	{
		Start();
		Click("Localization Popup/Panel/Accept FTUE");
		Click("Look Popup/Panel/Accept FTUE");
		Assert.True(Find("Religion 1 Description").activeInHierarchy);
		// With the default first faith, luck is 6.
		Assert.Equal(6, gm.playerLuck);

		// Religion 3 is id 2 and drops luck to 1. Going back to the first faith restores 6, so the
		// faith's luck is replaced, not added on top.
		Click("Religion Popup/Panel/Religion 3");

		Assert.Equal(2, gm.playerReligionId);
		Assert.Equal(1, gm.playerLuck);
		Assert.True(Find("Religion 3 Description").activeSelf);
		Assert.False(Find("Religion 1 Description").activeSelf);
		Assert.Equal("Faith: <color=#bbfff7>The Sun Father</color>", gm.textCurrentReligion.text);

		Click("Religion Popup/Panel/Religion 1");

		Assert.Equal(0, gm.playerReligionId);
		Assert.Equal(6, gm.playerLuck);
		Assert.Equal("Luck: 6", gm.textStatLuck.text);
	}

	[Fact]
	public void ClassesUnlockAsQuestsFinish()
	{
		Start();
		Click("Localization Popup/Panel/Accept FTUE");
		Click("Look Popup/Panel/Accept FTUE");
		Click("Religion Popup/Panel/Accept FTUE");

		// Class 2 is locked at the start, so the click finds nothing that answers and returns
		// false.
		Assert.False(Click("Class Popup/Panel/Class 2"));
		Click("Class Popup/Panel/Class 1");

		Assert.Equal(1, gm.playerClassId);
		Assert.True(Find("Class 1 Description").activeSelf && !Find("Class 0 Description").activeSelf);
		Assert.Equal("Class: <color=#bbfff7>Rogue</color>", gm.textCurrentClass.text);
		Click("Class Popup/Panel/Accept FTUE");
		Click("Tutorial Tooltip Popup/Button Close");

		// The boss floor's exit of the first adventure finishes its main quest; the run's summary
		// then stays over the map until closed.
		gm.UpdateMainQuestsStatus(1);
		// The summary is switched on by hand, and closing it is what shows the New Content popup
		// for the newly unlocked class.
		Find("Summary").SetActive(true);
		Click("Summary/Button Close");

		Assert.True(Find("New Content Popup/Panel").activeSelf);
		Assert.Equal("Spells cost 1 less mana, but take twice as long to recover.", Text("New Content Popup/Panel/Class Description"));
		Click("New Content Popup/Panel/Close Button");
		Assert.False(Find("New Content Popup/Panel").activeSelf);
		Click("Button Hero");
		Click("Button Change Class");
		Assert.False(Find("Class 2/Lock").activeSelf);
		// Only one class unlocks per finished main quest here: Class 3 stays locked.
		Assert.False(Click("Class Popup/Panel/Class 3"));
		Click("Class Popup/Panel/Class 2");
		Assert.Equal(2, gm.playerClassId);

		// Once per save: the next summary shows no new content.
		Find("Summary").SetActive(true);
		// The new-content popup was already shown once, so this second summary shows nothing.
		Click("Summary/Button Close");
		Assert.False(Find("New Content Popup/Panel").activeSelf);
	}

	[Fact]
	public void FirstTimeFlowLeadsFromLanguageToClassThenOpensTheMenu()
	{
		Start();
		// The save file already exists before any choice is made.
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(saveFolder, "playerData.save")));
		Assert.True(Find("Localization Popup/Panel").activeInHierarchy);
		Assert.False(gm.UICore.activeSelf || gm.UIChests.activeSelf || gm.UIBottomBar.activeSelf);
		// During the flow each popup uses its Accept FTUE button. Once the flow ends the normal
		// Accept takes its place (checked below), and that normal path costs gems when the popup
		// is reopened from the hero page.
		Assert.False(Find("Localization Popup/Panel/Accept").activeSelf);

		Click("Localization Popup/Panel/Accept FTUE");
		Assert.True(Find("Look Popup/Panel").activeInHierarchy && !Find("Localization Popup/Panel").activeSelf);
		Click("Look Popup/Panel/Accept FTUE");
		Assert.True(Find("Religion Popup/Panel").activeInHierarchy && !Find("Look Popup/Panel").activeSelf);
		Click("Religion Popup/Panel/Accept FTUE");
		Assert.True(Find("Class Popup/Panel").activeInHierarchy && Find("Class 0 Description").activeSelf);
		Click("Class Popup/Panel/Accept FTUE");

		Assert.True(gm.isTutorialFinished);
		Assert.False(Find("Class Popup/Panel").activeSelf);
		Assert.True(gm.UIChests.activeSelf && gm.UIBottomBar.activeSelf);
		// The tutorial pictures cover the top bar until they are closed.
		Assert.True(ctx.tutorialTooltipPopup.gameObject.activeSelf && !gm.UICore.activeSelf);
		Assert.True(Find("Look Popup/Panel/Accept").activeSelf && !Find("Look Popup/Panel/Accept FTUE").activeSelf);
		Click("Tutorial Tooltip Popup/Button Close");
		Assert.False(ctx.tutorialTooltipPopup.gameObject.activeSelf);
		Assert.True(gm.UICore.activeSelf);
		Assert.True(gm.isTutorialTooltipsFinished);

		// The briefing scroll completes task 0's step, hides its highlight and lights the tasks
		// notification.
		Click("Briefing Scroll");

		Assert.Equal(1, ctx.tasksManager.tasksProgress[0]);
		Assert.False(ctx.tasksManager.briefingScrollHighlight.activeSelf);
		Assert.True(ctx.tasksManager.tasksNotify.activeSelf);
	}

	[Fact]
	public void AttributePointsAreSpentAndResetForFiveGems()
	{
		Start();
		FinishFirstTimeFlow();
		// From level 1 the milestone is 100, so 101 exp gives level 2 with 1 exp left and one
		// attribute point.
		gm.IncrementExp(101);
		SetWealth(0, 5);
		Click("Button Hero");
		Assert.Equal(2, gm.playerLVL);
		Assert.True(gm.notifyCharacterSkillPoints.activeSelf);

		// Spending the only point raises playerHP from 25 to 30 here and disables the other
		// attribute buttons.
		Click("Button Strength");

		Assert.Equal(2, gm.attributeStrength);
		Assert.Equal(0, gm.attributePoints);
		Assert.Equal(30, gm.playerHP);
		Assert.Equal("Strength: 2", gm.textStatStrength.text);
		Assert.False(gm.buttonAgility.interactable);
		Assert.False(gm.notifyCharacterSkillPoints.activeSelf);

		// The reset costs the 5 gems set above, returns the point, undoes the health gain and
		// counts toward task 20.
		Click("Button Reset Attributes");

		Assert.Equal(1, gm.attributeStrength);
		Assert.Equal(1, gm.attributePoints);
		Assert.Equal(25, gm.playerHP);
		Assert.Equal(0, gm.gems);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[20]);

		// Intellect gives spellpower 120 and luck 7, one more than the first faith's 6.
		Click("Button Intellect");

		Assert.Equal(2, gm.attributeIntellect);
		Assert.Equal(120, gm.playerSpellpower);
		Assert.Equal(7, gm.playerLuck);
	}

	[Fact]
	public void JournalFlipsUnlockedPagesAndShowsTheArtifactTooltip()
	{
		Start();
		FinishFirstTimeFlow();
		// Opening the journal counts toward task 2.
		Click("Button Journal");

		Assert.Equal(1, ctx.tasksManager.tasksProgress[2]);
		Assert.Equal("The Old Crypt", Text("Adventure 1/Content/Quest Header"));
		Assert.Equal("Runs: 0. Best floor: 0. Best score: 0.", Text("Adventure 1/Content/Total Progress"));
		// The next page stays shut while the first adventure's main quest is unfinished.
		Assert.False(Click("Button Forward"));

		// After the 0.5 second hold ends, the tooltip is hidden again but keeps the header and
		// description it was given.
		Engine.Hold(Find("Adventure 1/Content/Artifact Card"), 0.5f, null);

		Assert.Equal("Artifact", ctx.cellsManager.textTooltipHeader.text);
		Assert.Equal("Found in the first adventure: +1 health recovery.", ctx.cellsManager.textTooltipDescription.text);
		Assert.False(ctx.cellsManager.tooltip.activeSelf);

		// Finishing the first main quest marks it Completed and lets the journal turn forward.
		// Page 1 is the last page, so Forward then stops answering.
		gm.UpdateMainQuestsStatus(1);
		Assert.Equal("<color=#1a9e51>Completed</color>", Text("Adventure 1/Content/Main Quest Status"));
		Click("Button Forward");

		Assert.Equal(1, gm.journalPage);
		Assert.True(ctx.adventureStarters[1].gameObject.activeSelf && !ctx.adventureStarters[0].gameObject.activeSelf);
		Assert.False(gm.journalNavigationScript.buttonForward.interactable);

		Click("Button Backward");
		Assert.Equal(0, gm.journalPage);
		Click("Button Journal");
		// Marker 2 opens the journal straight at page 1, even after the journal was closed on page
		// 0.
		Click("Marker 2");

		Assert.True(Find("Journal Page").activeSelf);
		Assert.True(ctx.adventureStarters[1].gameObject.activeSelf);
		Assert.Equal(1, gm.journalPage);
	}

	[Fact]
	public void FinishedTaskPaysItsRewardAndTheListScrollsToTheNextReady()
	{
		Start();
		FinishFirstTimeFlow();
		Click("Briefing Scroll");
		Click("Button Journal");
		Click("Button Tasks");
		ScrollRect scroll = Find("Tasks Scroll").GetComponent<ScrollRect>();
		// The list starts scrolled to the top (1).
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		Assert.Equal("Claim", Text("Task 0/Button Claim/Indicator"));

		Assert.True(Click("Task 0/Button Claim"));

		// Claiming moves task 0 from 1 to 2, past its goal. The reward is a tier 1 weapon chest in
		// the first slot.
		Assert.Equal(2, ctx.tasksManager.tasksProgress[0]);
		Assert.Equal(1, ctx.chestsManager.chests[0].chestTier);
		Assert.Equal(Chest.Type.Weapon, ctx.chestsManager.chests[0].chestType);
		Assert.Equal("Done", Text("Task 0/Complete"));
		Assert.Equal("Tasks done: 2%", Text("Tasks Page/Total Progress"));

		Click("Button Next Ready Task");
		// The expected position puts task 2 at 2/54 of the scroll height below the top: 1 − 0.0370
		// = 0.9630 to four places.
		Assert.Equal(1f - 2f / 54f, scroll.verticalNormalizedPosition, 4);
		Click("Task 2/Button Claim");

		// Task 2's reward, an armor chest, lands in the second slot because the first is taken.
		// With nothing else ready, the notification goes off.
		Assert.Equal(Chest.Type.Armor, ctx.chestsManager.chests[1].chestType);
		Assert.False(ctx.tasksManager.tasksNotify.activeSelf);
	}

	[Fact]
	public void ChestIsIdentifiedIntoItsInventoryOrReforgedOrSold()
	{
		Start();
		FinishFirstTimeFlow();
		ctx.chestsManager.AddFTUEChest(0);
		Click("Chest Slot 1/Button Open");
		Assert.True(Find("Unidentified Item Popup/Panel").activeSelf);
		Assert.Equal("Common", Text("Unidentified Item Popup/Panel/Rarity And Type"));
		Assert.Equal("Free", Text("Unidentified Item Popup/Panel/Button Identify/Price"));

		Click("Unidentified Item Popup/Panel/Button Identify");

		// The identified weapon goes into inventory 0, and the chest's tier drops to 0 as its slot
		// empties.
		InventoryItem item = Assert.Single(ctx.inventories[0].items);
		Assert.Equal(InventoryItem.Type.Weapon, item.itemType);
		Assert.Equal(0, ctx.chestsManager.chests[0].chestTier);
		Assert.False(Find("Chest Slot 1/Button Open").activeSelf);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[1]);
		Assert.True(Find("Identified Item Popup/Panel").activeSelf && !Find("Unidentified Item Popup/Panel").activeSelf);
		Assert.Contains("Rusty Sword", Text("Identified Item Popup/Panel/Name"));
		Click("Identified Item Popup/Panel/Close Button");

		ctx.chestsManager.AddFTUEChest(1);
		SetWealth(0, 30);
		Click("Chest Slot 1/Button Open");
		// The seed is set after the popup opens, so the reforge's roll is the one it fixes.
		Random.InitState(3);
		Click("Unidentified Item Popup/Panel/Button Reforge");

		// The reforge costs 25 of the 30 gems, changes the chest type and leaves the popup open
		// for another choice.
		Assert.NotEqual(Chest.Type.Armor, ctx.chestsManager.chests[0].chestType);
		Assert.Equal(5, gm.gems);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[6]);
		Assert.True(Find("Unidentified Item Popup/Panel").activeSelf);

		// Selling the unidentified chest pays 5 coins, empties the slot and adds no item to any
		// inventory.
		Click("Unidentified Item Popup/Panel/Button Sell");

		Assert.Equal(5, gm.coins);
		Assert.Equal(0, ctx.chestsManager.chests[0].chestTier);
		Assert.False(Find("Unidentified Item Popup/Panel").activeSelf);
		Assert.Single(ctx.inventories[0].items);
		Assert.Empty(ctx.inventories[1].items);
		Assert.Empty(ctx.inventories[2].items);
	}

	[Fact]
	public void InventoryItemIsEquippedBoostedEnchantedUnequippedAndSold()
	{
		Start();
		FinishFirstTimeFlow();
		IdentifyFreeChest(0);
		SetWealth(100, 60);
		Click("Button Inventory");
		// Opening the inventory counts toward task 4.
		Assert.Equal(1, ctx.tasksManager.tasksProgress[4]);
		InventoryItem item = ctx.inventories[0].items[0];

		Engine.Click(BagCard(0, 0));
		Assert.True(Find("Weapon Item Info Popup/Panel").activeSelf && !Find("Inventory Page").activeSelf);
		Assert.Contains("Rusty Sword", Text("Weapon Item Info Popup/Panel/Name"));
		Click("Weapon Item Info Popup/Panel/Button Back");
		Assert.True(Find("Inventory Page").activeSelf && !Find("Weapon Item Info Popup/Panel").activeSelf);

		ClickChild(BagCard(0, 0), "Button Equip");

		Assert.Same(item, ctx.inventories[0].equippedItem[0]);
		Assert.Empty(ctx.inventories[0].items);
		// The hero's base attack is 5 here, and the worn weapon's itemATKMax is added to it.
		Assert.Equal(5 + item.itemATKMax, gm.playerATKMax);

		Engine.Click(ctx.inventories[0].equipmentDisplay.itemDisplays[0].gameObject);
		// Seed 1 makes this boost succeed. It costs 10 coins, and because itemATKMax is read after
		// the boost, the attack check holds with the boosted value.
		Random.InitState(1);
		Click("Weapon Item Info Popup/Panel/Button Boost");

		Assert.Equal(90, gm.coins);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[5]);
		Assert.Equal(1, item.itemBoost);
		Assert.Equal(5 + item.itemATKMax, gm.playerATKMax);

		// Opening the enchant popup already takes 25 gems (60 to 35), before any spell is chosen.
		Click("Weapon Item Info Popup/Panel/Button Enchant");
		Assert.True(Find("Weapon Enchant Popup/Panel").activeSelf);
		Assert.Equal(35, gm.gems);
		// Spell Option 2 is generatedSpells[1]. Approving puts that spell on the weapon and on the
		// first spell card.
		Click("Weapon Enchant Popup/Panel/Spell Option 2");
		InventoryItemEnchantPopup enchant = Find("Weapon Enchant Popup").GetComponent<InventoryItemEnchantPopup>();
		Click("Weapon Enchant Popup/Panel/Button Approve");

		Assert.Equal(enchant.generatedSpells[1].skillReferenceID, item.skillID);
		Assert.Same(enchant.generatedSpells[1], ctx.spellCards[0].referenceSkill);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[7]);

		Click("Weapon Item Info Popup/Panel/Button Back");
		ClickChild(ctx.inventories[0].equipmentDisplay.itemDisplays[0].gameObject, "Button Unequip");

		Assert.Empty(ctx.inventories[0].equippedItem);
		Assert.Same(item, ctx.inventories[0].items[0]);
		Assert.Equal(5, gm.playerATKMax);
		// Unequipping the weapon also removes its spell from the spell card.
		Assert.Null(ctx.spellCards[0].referenceSkill);

		Engine.Click(BagCard(0, 0));
		Click("Weapon Item Info Popup/Panel/Button Sell");

		Assert.Empty(ctx.inventories[0].items);
		// A sold item pays its price on top of the 90 coins left after the boost.
		Assert.Equal(90 + item.price, gm.coins);
		Assert.True(Find("Inventory Page").activeSelf);
	}

	// The settings page and the one within a run.
	[Fact]
	public void SettingsKeepVolumesAndTheTooltipChoiceAndExitSaves()
	{
		Start();
		FinishFirstTimeFlow();
		Click("Button Settings");
		Find("Settings Page/Music Slider").GetComponent<Slider>().value = 40;
		Find("Settings Page/Effects Slider").GetComponent<Slider>().value = 30;
		Click("Button Inventory Tooltip");

		Assert.Equal("Music: 40%", Text("Settings Page/Music Volume"));
		Assert.Equal("Sound effects: 30%", Text("Settings Page/Effects Volume"));
		// The mixer is expected to read −60 for both 40% and 30%.
		Assert.True(ctx.soundManager.masterMixer.GetFloat("volMusic", out float music) && music == -60f);
		Assert.True(ctx.soundManager.masterMixer.GetFloat("volSFX", out float effects) && effects == -60f);
		// Button Inventory Tooltip turns the inventory tooltip off, and the restart below keeps it
		// off.
		Assert.False(gm.isInventoryTooltipOpen);
		Assert.False(gm.inventoryTooltip.activeSelf);
		Click("Settings Page/Button Close");
		Assert.False(Find("Settings Page").activeSelf);

		Start();

		Assert.Equal(40f, gm.volumeMusic);
		Assert.Equal(30f, ctx.settingsPopup.sliderEffects.value);
		Assert.False(gm.inventoryTooltip.activeSelf);

		// Within a run: the lighter settings behind their own button.
		Click("Button Journal");
		Click("Adventure 1");
		// The lighter settings share gm.volumeMusic with the main page: the slider opens at 40,
		// and moving it to 20 updates the game value at once.
		Click("Settings Lite/Settings Button");
		Assert.Equal(40f, Find("Settings Lite Popup/Music Slider").GetComponent<Slider>().value);
		Find("Settings Lite Popup/Music Slider").GetComponent<Slider>().value = 20;
		Assert.Equal(20f, gm.volumeMusic);
		Assert.Equal("Music: 20%", Text("Settings Lite Popup/Music Volume"));

		Click("Settings Lite Popup/Button Exit");

		// Exit only sets the quit flag, so it is cleared before the next Start. The restart shows
		// the exit saved the new volume.
		Assert.True(Application.quitRequested);
		Application.quitRequested = false;
		Start();
		Assert.Equal(20f, gm.volumeMusic);
	}

	// Pages, tabs, popups, cursor, camera.
	[Fact]
	public void PagesTabsCursorAndCameraFollowThePlayer()
	{
		Start();
		FinishFirstTimeFlow();
		Click("Button Hero");
		Assert.True(Find("Hero Page").activeSelf && Find("Button Hero/Selected Highlight").activeSelf);

		// Opening another page closes the hero page and its highlight, and plays the one-shot clip
		// at index 83. Clicking the same button again closes the page.
		Click("Button Journal");

		Assert.True(Find("Journal Page").activeSelf);
		Assert.False(Find("Hero Page").activeSelf || Find("Button Hero/Selected Highlight").activeSelf);
		Assert.Same(ctx.soundManager.oneShotClipsBase[83], LastSound());
		Click("Button Journal");
		Assert.False(Find("Journal Page").activeSelf);

		Click("Button Inventory");
		Click("Tab Armor");
		Assert.True(Find("Armor Bag").activeSelf && !Find("Weapon Bag").activeSelf);

		Engine.Hover(Find("Button Tasks"));
		// Each kind of target has its own cursor: texture 1 for bottom-bar buttons and journal
		// markers, 2 for an adventure, 4 for an artifact card. Leaving a target goes back to
		// texture 0.
		Assert.Same(ctx.cursorManager.cursorTextures[1], Cursor.current);
		Engine.Unhover();
		Assert.Same(ctx.cursorManager.cursorTextures[0], Cursor.current);
		Click("Button Inventory");
		Engine.Hover(Find("Marker 1"));
		Assert.Same(ctx.cursorManager.cursorTextures[1], Cursor.current);
		Click("Button Journal");
		Engine.Hover(Find("Adventure 1"));
		Assert.Same(ctx.cursorManager.cursorTextures[2], Cursor.current);
		Engine.Hover(Find("Adventure 1/Content/Artifact Card"));
		Assert.Same(ctx.cursorManager.cursorTextures[4], Cursor.current);
		Engine.Unhover();
		Click("Button Journal");

		// A drag to the left shows the map further right; past the border it eases back.
		Engine.Drag(new Vector2(1200, 500), new Vector2(600, 500), 10);
		// The drag moved 600 pixels left over 10 steps.
		float x = ctx.mainCamera.transform.position.x;
		Assert.True(x > 3f, "camera at " + x);
		Engine.Drag(new Vector2(1900, 500), new Vector2(0, 500), 10);
		// The second drag goes past the border, and 300 frames let the camera ease back inside 0
		// to 10.05.
		Engine.Frames(300);
		Assert.InRange(ctx.mainCamera.transform.position.x, 0f, 10.05f);
	}

	// The rules under the jobs.

	[Fact]
	public void TaskIsClaimedOnlyAtItsGoalAndOnceAndProgressStopsThere()
	{
		Start();
		FinishFirstTimeFlow();
		Click("Button Tasks");
		// Task 5's goal is 3, so one step shows 1/3 and the claim button doesn't answer.
		ctx.tasksManager.IncrementTaskProgress(5, 1);

		Assert.Equal("1/3", Text("Task 5/Button Claim/Indicator"));
		Assert.False(Click("Task 5/Button Claim"));
		Assert.Equal(1, ctx.tasksManager.tasksProgress[5]);

		// An increment of 5 stops at the goal of 3.
		ctx.tasksManager.IncrementTaskProgress(5, 5);
		Assert.Equal(3, ctx.tasksManager.tasksProgress[5]);
		Assert.True(Click("Task 5/Button Claim"));
		// The claim pays 20 coins.
		Assert.Equal(20, gm.coins);

		// A claimed task can't be claimed again. The extra increment and CompleteTask leave
		// progress at 4 and pay nothing more.
		Assert.False(Click("Task 5/Button Claim"));
		ctx.tasksManager.IncrementTaskProgress(5, 1);
		ctx.tasksManager.CompleteTask(5);
		Assert.Equal(4, ctx.tasksManager.tasksProgress[5]);
		Assert.Equal(20, gm.coins);
	}

	[Fact]
	public void PointsComeOnlyPastTheMilestoneAndAnAddWithoutPointsChangesNothing()
	{
		Start();
		FinishFirstTimeFlow();
		SetWealth(0, 10);
		Click("Button Hero");
		gm.IncrementExp(100);
		// Exactly 100 exp isn't past the milestone, so the level stays 1 with no points.
		Assert.Equal(1, gm.playerLVL);

		Assert.False(Click("Button Strength"));
		// Calling AddSTR directly with no points changes neither strength, points nor health.
		gm.AddSTR();
		Assert.Equal(1, gm.attributeStrength);
		Assert.Equal(0, gm.attributePoints);
		Assert.Equal(25, gm.playerHP);

		gm.IncrementExp(1);
		Assert.Equal(2, gm.playerLVL);
		Assert.Equal(1, gm.playerEXP);
		Assert.Equal(1, gm.attributePoints);
		// Nothing spent yet, so a reset would only cost gems.
		Assert.False(Click("Button Reset Attributes"));
		// The refused reset keeps all 10 gems.
		Assert.Equal(10, gm.gems);
		// Level 20 costs 25000 and every level past the table 50000: 60000 at level 20 gives one
		// level and keeps the other 35000.
		gm.playerLVL = 20;
		// The level is set by hand, so DefineCurrentEXPMilestone must run to set level 20's
		// milestone before the exp is added.
		gm.playerEXP = 0;
		gm.DefineCurrentEXPMilestone();
		gm.IncrementExp(60000);
		Assert.Equal(21, gm.playerLVL);
		Assert.Equal(35000, gm.playerEXP);
	}

	[Fact]
	public void ActionsThePlayerCannotAffordAreRefused()
	{
		Start();
		FinishFirstTimeFlow();
		IdentifyFreeChest(0);
		SetWealth(9, 4);
		Click("Button Hero");

		// Each change costs 5 gems, so 4 gems refuse both, open no popup and count toward neither
		// task 21 nor task 22.
		Assert.False(Click("Button Change Religion"));
		Assert.False(Click("Button Change Appearance"));
		Assert.False(Find("Religion Popup/Panel").activeSelf || Find("Look Popup/Panel").activeSelf);
		Assert.Equal(0, ctx.tasksManager.tasksProgress[21] + ctx.tasksManager.tasksProgress[22]);

		// A run's chest: tier 2, rare, 35 gems to identify or reforge.
		ctx.chestsManager.AddChest(2, 800, ctx.cellsManager);
		// With 4 gems this tier 2 chest can be neither identified nor reforged; it stays in its
		// slot with the popup open.
		Click("Chest Slot 1/Button Open");
		Assert.False(Click("Unidentified Item Popup/Panel/Button Identify"));
		Assert.False(Click("Unidentified Item Popup/Panel/Button Reforge"));
		Assert.Equal(2, ctx.chestsManager.chests[0].chestTier);
		Assert.True(Find("Unidentified Item Popup/Panel").activeSelf);
		Click("Unidentified Item Popup/Panel/Close Button");

		Click("Button Inventory");
		Engine.Click(BagCard(0, 0));
		// A boost needs 10 coins and an enchant needs gems, so with 9 coins and 4 gems both are
		// refused and nothing is spent.
		Assert.False(Click("Weapon Item Info Popup/Panel/Button Boost"));
		Assert.False(Click("Weapon Item Info Popup/Panel/Button Enchant"));
		Assert.False(Find("Weapon Enchant Popup/Panel").activeSelf);
		Assert.Equal(0, ctx.inventories[0].items[0].itemBoost);
		Assert.Equal(9, gm.coins);
		Assert.Equal(4, gm.gems);

		SetWealth(9, 5);
		Click("Button Hero");
		// At exactly 5 gems the change goes through, spends all of them and reopens the religion
		// popup with its normal Accept.
		Assert.True(Click("Button Change Religion"));

		Assert.Equal(0, gm.gems);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[21]);
		Assert.True(Find("Religion Popup/Panel").activeSelf && Find("Religion Popup/Panel/Accept").activeSelf);
	}

	[Fact]
	public void EquippingOverAWornItemPutsItBackAndEachCardActsOnItsOwnItem()
	{
		Start();
		FinishFirstTimeFlow();
		IdentifyFreeChest(0);
		IdentifyFreeChest(0);
		IdentifyFreeChest(0);
		Click("Button Inventory");
		Inventory weapons = ctx.inventories[0];
		InventoryItem[] bag = weapons.items.ToArray();
		// The card is taken before the first equip, while it still shows bag[2] at index 2.
		GameObject lastCard = BagCard(0, 2);

		ClickChild(BagCard(0, 0), "Button Equip");
		// The last card moved up a place when the first left the bag; its button still means its item.
		ClickChild(lastCard, "Button Equip");

		// Equipping bag[2] over the worn bag[0] puts bag[0] back at the end of the bag, giving the
		// order bag[1], bag[0].
		Assert.Same(bag[2], weapons.equippedItem[0]);
		Assert.True(bag[2].isEquipped);
		Assert.False(bag[0].isEquipped);
		Assert.Equal(new[] { bag[1], bag[0] }, weapons.items);
		Assert.Equal(2, weapons.inventoryDisplay.itemDisplays.Count);
		Assert.Same(bag[0], weapons.inventoryDisplay.itemDisplays[1].item);
		Assert.Same(bag[2], Assert.Single(weapons.equipmentDisplay.itemDisplays).item);
		Assert.Equal(5 + bag[2].itemATKMax, gm.playerATKMax);

		Engine.Click(weapons.equipmentDisplay.itemDisplays[0].gameObject);
		Click("Weapon Item Info Popup/Panel/Button Sell");

		// Selling the worn item empties the slot, leaves the two bag items alone, pays its price
		// and takes attack back to the base 5.
		Assert.Empty(weapons.equippedItem);
		Assert.Equal(2, weapons.items.Count);
		Assert.Equal(bag[2].price, gm.coins);
		Assert.Equal(5, gm.playerATKMax);
	}

	[Fact]
	public void FailedBoostWeakensTheWornItemAndTheNextSuccessRestoresIt()
	{
		Start();
		FinishFirstTimeFlow();
		IdentifyFreeChest(0);
		// 100 coins cover both boosts at 10 each, and 0 gems rule out anything else.
		SetWealth(100, 0);
		Click("Button Inventory");
		ClickChild(BagCard(0, 0), "Button Equip");
		InventoryItem item = ctx.inventories[0].equippedItem[0];
		int min = item.itemATKMin;
		int max = item.itemATKMax;
		Engine.Click(ctx.inventories[0].equipmentDisplay.itemDisplays[0].gameObject);

		// Seed 8 rolls 91 against a chance of 81 (80 and luck 6 / 5).
		Random.InitState(8);
		Click("Weapon Item Info Popup/Panel/Button Boost");

		// The failure sets the boost to −1, takes one point off itemATKMax and counts toward task
		// 16.
		Assert.Equal(-1, item.itemBoost);
		Assert.Equal(max - 1, item.itemATKMax);
		Assert.Equal(5 + max - 1, gm.playerATKMax);
		Assert.Equal(1, ctx.tasksManager.tasksProgress[16]);

		// The failure raised the chance past any roll.
		Click("Weapon Item Info Popup/Panel/Button Boost");

		// The success brings the boost back to 0 and both attack bounds back to their values from
		// before the failure.
		Assert.Equal(0, item.itemBoost);
		Assert.Equal(min, item.itemATKMin);
		Assert.Equal(max, item.itemATKMax);
		Assert.Equal(5 + max, gm.playerATKMax);
	}
}
