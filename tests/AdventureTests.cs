/*
 * Plays the dungeon crawl end to end through the scene. Each test calls Start, shapes the hero
 * (Train, Wear, class id) or the first adventure's content arrays, opens a run with StartRun and
 * then clicks cells, cards and popup buttons with Engine.Click. PlayUntil repeats Move, a fixed
 * greedy policy, until a condition holds, the run ends or 500 moves pass, so tests wait for board
 * content instead of assuming a layout. Assertions compare values on cm and gm captured before a
 * click with those after it. A second Start in the same test plays a restart, which the resume
 * tests use to check what a pending run keeps.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.SimpleLocalization;
using UnityEngine;
using Xunit;

// The adventure's jobs, played through the scene: the map, the board's cells and cards, the hand
// and the popups, clicked as a player would.
public class AdventureTests : SceneTest
{
	/// <summary>
	/// Both shorthands read ctx afresh on every access rather than caching a manager.
	/// </summary>
	CellsManager cm { get { return ctx.cellsManager; } }
	GameManager gm { get { return ctx.gameManager; } }

	[Fact]
	public void TheMapStartsARunOnItsFirstFloorWithTheHandAndHud()
	{
		Start();
		// A weapon enchanted with spell id 1 puts ctx.spells[0] into the first hand slot, since
		// ids count from 1 and the list from 0. The second slot stays empty and curtained.
		Wear(0, 1);
		StartRun(1);

		Assert.True(ctx.adventure.activeSelf);
		Assert.False(ctx.metagame.activeSelf);
		Assert.True(gm.isAdventurePending);
		Assert.Equal(1, gm.adventurePendingFloor);
		// Records are indexed by tier minus one, so tier 1 is index 0: the first run already
		// counts as one run and floor 1 as the best.
		Assert.Equal(1, gm.tierFloorMax[0]);
		Assert.Equal(1, gm.adventureRunsCounter[0]);
		Assert.True(cm.musicThemes[1].isPlaying);
		Cell entrance = cm.allCells[0];
		Assert.True(entrance.isOpen);
		Assert.Equal(Cell.contentType.AreaEffect, entrance.cellContentType);
		Assert.Equal("1", entrance.textCurrentFloor.text);
		// Lit means not dimmed. Only open cells and the entrance's neighbours start lit, and the
		// equality checks both ways: a dimmed neighbour fails as much as a lit far cell.
		foreach (Cell cell in cm.allCells)
		{
			Assert.Equal(cell.isOpen || Array.IndexOf(entrance.cellsAround, cell) >= 0, !cell.isDimmed);
		}
		// The exit starts locked, and exactly one of the four enemies, all drawn from the
		// first-floor set, carries its key.
		Assert.True(Cells(Cell.contentType.Exit)[0].cellContentExit.GetComponent<CellContentExit>().isLocked);
		List<CellContentEnemy> enemies = Enemies();
		Assert.Equal(4, enemies.Count);
		Assert.All(enemies, e => Assert.Contains(e.referenceEnemy, Adventure(1).contentEnemies1));
		Assert.Single(enemies, e => e.hasKey);
		Assert.Equal(gm.playerName, cm.textPlayerName.text);
		Assert.Equal(gm.playerHP + "/" + gm.playerHP, cm.textPlayerHealth.text);
		Assert.Equal(gm.playerMana + "/" + gm.playerMana, cm.textPlayerMana.text);
		Assert.True(ctx.settingsPopupLite.settingsLiteButton.activeSelf);
		Assert.Same(ctx.spells[0], cm.allSkillCards[0].referenceSkill);
		// An empty slot hides its card behind a curtain, while the enchanted first slot shows with
		// no curtain.
		Assert.False(cm.skillCurtains[0].activeSelf);
		Assert.False(cm.allSkillCards[1].gameObject.activeSelf);
		Assert.True(cm.skillCurtains[1].activeSelf);
		// No class is set here, so the hero is the first class and gets the warrior's card.
		Assert.Equal(ClassSkill.Type.Warrior, cm.classSkillCard.skillType);
	}

	[Fact]
	public void OpeningACellShowsItsCardLightsItsNeighboursAndTicksTheCooldowns()
	{
		Start();
		StartRun(1);
		// The last cell is taken to be unlit at the start, so a click on it must be refused and
		// leave it shut.
		Cell far = cm.allCells[cm.allCells.Length - 1];
		Engine.Click(far.gameObject);
		Assert.False(far.isOpen);

		Cell cell = null;
		// Plays until a lit cell with content and no enemy exists. Opening it then reveals a card
		// without blocking anything, and the lambda stores the cell it found.
		PlayUntil(() => (cell = Array.Find(QuietCells(), c => c.cellContentType != Cell.contentType.Empty)) != null);
		// The warrior's card cools down, so the move shows its tick.
		Engine.Click(cm.classSkillCard.gameObject);
		// The cooldown is read after the class card starts it, so the one move below must lower it
		// by exactly one.
		int cooldown = cm.classSkillCard.skillCooldownCurrent;
		Engine.Click(cell.gameObject);
		Assert.True(cell.isOpen);
		// The revealed card's collider is on, so the card can be clicked next.
		Assert.True(Card(cell).GetComponent<BoxCollider2D>().enabled);
		Assert.All(cell.cellsAround, c => Assert.False(c.isDimmed));
		Assert.Equal(cooldown - 1, cm.classSkillCard.skillCooldownCurrent);

		Cell enemy = null;
		// Looks for an awake enemy on an open cell with a shut neighbour. Sleeping enemies are
		// left out, so the blocked check below relies only on an awake one.
		PlayUntil(() => (enemy = Array.Find(cm.allCells, c => c.isOpen && c.cellContentType == Cell.contentType.Enemy && !Enemy(c).isSleeping && Array.Exists(c.cellsAround, n => !n.isOpen))) != null);
		Cell blocked = Array.Find(enemy.cellsAround, c => !c.isOpen);
		Assert.True(blocked.isBlocked);
		// A blocked cell refuses the click even though it is next to an open one.
		Engine.Click(blocked.gameObject);
		Assert.False(blocked.isOpen);
	}

	[Fact]
	public void BlowsAreTradedWithTheKeyHolderUntilItDiesForExperienceAndDropsTheKey()
	{
		Start();
		StartRun(1);
		Cell cell = null;
		// Move fights any other enemy met on the way, so this waits until the key holder's own
		// cell is open.
		PlayUntil(() => (cell = Array.Find(cm.allCells, c => c.isOpen && c.cellContentType == Cell.contentType.Enemy && Enemy(c).hasKey)) != null);
		CellContentEnemy enemy = Enemy(cell);
		int exp = Experience();
		int kills = cm.summaryKills;
		int runExp = cm.summaryEXPGained;
		// The counter at index 26 is the one this kill must raise by one.
		int task = ctx.tasksManager.tasksProgress[26];

		// At most 20 exchanges are traded. The loop stops once the cell's content turns from enemy
		// to key, and the asserts below fail if 20 were not enough.
		for (int i = 0; i < 20 && cell.cellContentType == Cell.contentType.Enemy; i++)
		{
			int hp = enemy.enemyHP;
			int heroHP = cm.playerHPCurrent;
			// ClickAndRead waits before clicking, so the texts it returns belong to this blow
			// only.
			List<string> texts = ClickAndRead(cell.cellContentEnemy);
			// The blow lands unless it misses; the enemy strikes back unless the hero evades.
			if (texts.Contains(LocalizationManager.Localize("combat_text_miss")))
			{
				Assert.Equal(hp, enemy.enemyHP);
			}
			else
			{
				// A landed blow takes from the minimum attack up to the maximum scaled by the
				// critical percentage. For example, attack 3 to 5 with critical 150 allows 3 to
				// (int)(5 * 150 / 100f) = 7.
				Assert.InRange(hp - enemy.enemyHP, cm.playerATKMin, (int)(cm.playerATKMax * cm.playerCriticalDamage / 100f));
			}
			// Unless the evade text showed, the hero loses exactly the enemy's attack. No armor is
			// given in this test, so nothing soaks the strike back.
			Assert.Equal(texts.Contains(LocalizationManager.Localize("combat_text_evade")) ? heroHP : heroHP - enemy.enemyATK, cm.playerHPCurrent);
		}

		// After the kill the key takes the enemy's place on the same cell. The experience goes
		// both to the hero's total and to the run summary, and the cells the enemy blocked are
		// freed.
		Assert.False(cell.cellContentEnemy.activeSelf);
		Assert.Equal(Cell.contentType.Key, cell.cellContentType);
		Assert.True(cell.cellContentKey.activeSelf);
		Assert.Equal(exp + enemy.enemyEXP, Experience());
		Assert.Equal(runExp + enemy.enemyEXP, cm.summaryEXPGained);
		Assert.Equal(kills + 1, cm.summaryKills);
		Assert.Equal(task + 1, ctx.tasksManager.tasksProgress[26]);
		Assert.All(cell.cellsAround, c => Assert.False(c.isBlocked));
	}

	[Fact]
	public void CoinsGemsHealthAndManaCardsAddTheirAmounts()
	{
		Start();
		StartRun(1);
		Cell coins = PlayUntilOpen(Cell.contentType.Coins);
		// The amount is read from the card before the click, since the click hides the card and
		// empties the cell.
		int amount = coins.cellContentCoins.GetComponent<CellContentCoins>().coinsAmount;
		int before = gm.coins;
		Engine.Click(coins.cellContentCoins);
		Assert.Equal(before + amount, gm.coins);
		// Move never picks up coins or gems, so this is the run's first pickup and the summary
		// equals its amount.
		Assert.Equal(amount, cm.summaryCoinsCollected);
		Assert.Equal(Cell.contentType.Empty, coins.cellContentType);
		Assert.False(coins.cellContentCoins.activeSelf);

		Cell gems = PlayUntilOpen(Cell.contentType.Gems);
		amount = gems.cellContentGems.GetComponent<CellContentGems>().gemsAmount;
		before = gm.gems;
		Engine.Click(gems.cellContentGems);
		Assert.Equal(before + amount, gm.gems);
		Assert.Equal(amount, cm.summaryGemsCollected);

		// Health is lowered first so the potion has room to heal. The result is still capped at
		// the maximum.
		PlayUntil(() => cm.playerHPCurrent < cm.playerHP);
		Cell health = PlayUntilOpen(Cell.contentType.Health);
		amount = health.cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
		before = cm.playerHPCurrent;
		Engine.Click(health.cellContentHealth);
		Assert.Equal(Math.Min(cm.playerHP, before + amount), cm.playerHPCurrent);
		Assert.Equal(cm.playerHPCurrent + "/" + cm.playerHP, cm.textPlayerHealth.text);

		Cell mana = PlayUntilOpen(Cell.contentType.Mana);
		amount = mana.cellContentMana.GetComponent<CellContentMana>().manaAmount;
		before = cm.playerManaCurrent;
		Engine.Click(mana.cellContentMana);
		// Mana may already be full, so only the capped sum is checked.
		Assert.Equal(Math.Min(cm.playerMana, before + amount), cm.playerManaCurrent);
		Assert.Equal(Cell.contentType.Empty, mana.cellContentType);
	}

	[Fact]
	public void TheKeyOpensTheExitToTheNextFloorWithItsRecordAndTask()
	{
		Start();
		// Strength is spent before the run so that it counts in the run's combat.
		Train(20, 0, 0);
		// Floor 9, so that the exit reaches the boss floor that task 8 counts.
		Adventure(1).startingFloor = 9;
		StartRun(1);
		// PlayUntil checks its condition before each move. It therefore stops while key and exit
		// are both open, before Move would use them itself.
		PlayUntil(() => OpenCell(Cell.contentType.Key) != null && OpenCell(Cell.contentType.Exit) != null);
		CellContentExit exit = OpenCell(Cell.contentType.Exit).cellContentExit.GetComponent<CellContentExit>();
		int hp = cm.playerHPCurrent;
		int task = ctx.tasksManager.tasksProgress[8];

		Engine.Click(OpenCell(Cell.contentType.Key).cellContentKey);
		Assert.False(exit.isLocked);
		// The unlocked exit's label shows the floor it leads to: 9 + 1.
		Assert.Equal("10", exit.textFloor.text);
		Engine.Click(exit.gameObject);

		Assert.Equal(10, cm.currentFloor);
		Assert.Equal(10, gm.tierFloorMax[0]);
		Assert.Equal(10, gm.adventurePendingFloor);
		Assert.Equal(task + 1, ctx.tasksManager.tasksProgress[8]);
		// Going down a floor heals by the recovery value, capped at the maximum.
		Assert.Equal(Math.Min(cm.playerHP, hp + cm.playerHPRecovery), cm.playerHPCurrent);
		Assert.Equal("10", cm.allCells[0].textCurrentFloor.text);
		// The new floor is freshly built. It has one exit and only the entrance open, and because
		// floor 10 is the boss floor here, the boss holds the key.
		Assert.Single(Cells(Cell.contentType.Exit));
		Assert.Single(cm.allCells, c => c.isOpen);
		Assert.Single(Enemies(), e => e.hasKey && e.isBoss);
	}

	[Fact]
	public void TheBossKeyLeadsOnAndCompletesTheMainQuest()
	{
		Start();
		// BeatTheBoss returns with the boss cell open, no enemy left on it and the exit open.
		Cell boss = BeatTheBoss();
		Assert.True(boss.cellContentKey.activeSelf);
		Assert.True(boss.cellContentQuestItem.activeSelf);

		Engine.Click(boss.cellContentKey);
		Engine.Click(OpenCell(Cell.contentType.Exit).cellContentExit);

		Assert.Equal(11, cm.currentFloor);
		// Taking the boss key on sets the first quest's status to 2 and the second's to 1, and the
		// second adventure's map collider turns on.
		Assert.Equal(2, gm.questStatus[0]);
		Assert.Equal(1, gm.questStatus[1]);
		Assert.True(Adventure(2).mapQuestCollider.enabled);
	}

	[Fact]
	public void TheBossQuestItemCompletesTheOptionalQuestWithItsArtifact()
	{
		Start();
		Cell boss = BeatTheBoss();
		int recovery = gm.playerHPRecovery;

		// The quest item sets the first quest to 3 and adds the artifact bonus to recovery at
		// once. Leaving afterwards keeps the status at 3.
		Engine.Click(boss.cellContentQuestItem);
		Assert.Equal(3, gm.questStatus[0]);
		Assert.Equal(recovery + gm.playerHPRecoveryArtifactBonus, gm.playerHPRecovery);
		Engine.Click(OpenCell(Cell.contentType.Exit).cellContentExit);

		Assert.Equal(11, cm.currentFloor);
		Assert.Equal(3, gm.questStatus[0]);
	}

	[Fact]
	public void AnEventRollsTheDiceAgainstItsAttributeForItsRewardOrPenalty()
	{
		Start();
		StartRun(1);
		Cell cell = PlayUntilOpen(Cell.contentType.Event);
		CellContentEvent ev = cell.cellContentEvent.GetComponent<CellContentEvent>();
		Engine.Click(cell.cellContentEvent);
		GameObject popup = Find("Adventure/Event Popup");
		Assert.True(popup.activeSelf);
		// While the popup is open the lite settings button is hidden. It returns once the popup
		// closes.
		Assert.False(ctx.settingsPopupLite.settingsLiteButton.activeSelf);
		int rolls = ctx.tasksManager.tasksProgress[35];
		// Stock indexes by the enums' values, so it relies on the reward and penalty enums
		// following its own order.
		int rewardBefore = Stock((int)ev.eventReward);
		int penaltyBefore = Stock((int)ev.eventPenalty);

		Click("Event Popup/Button Try");

		Assert.Equal(rolls + 1, ctx.tasksManager.tasksProgress[35]);
		// The die's value is the number between a closing and an opening tag: a text with ">14<"
		// gives 14.
		int roll = int.Parse(Regex.Match(ev.textDiceRollValue.text, @">(\d+)<").Groups[1].Value);
		int attribute = ev.eventType == CellContentEvent.Type.Strength ? gm.attributeStrength : ev.eventType == CellContentEvent.Type.Agility ? gm.attributeAgility : gm.attributeIntellect;
		// A roll of 1 always fails. Otherwise the roll plus the event's attribute must reach the
		// difficulty: roll 12 with strength 3 against difficulty 15 succeeds.
		bool success = roll != 1 && roll + attribute >= ev.eventDifficulty;
		Assert.Equal(success, ev.eventPopupState1.activeSelf);
		Assert.Equal(!success, ev.eventPopupState2.activeSelf);
		if (success)
		{
			// Only health and mana have a ceiling here; StockMax gives int.MaxValue for the other
			// kinds.
			Assert.Equal(Math.Min(StockMax((int)ev.eventReward), rewardBefore + ev.rewardValue), Stock((int)ev.eventReward));
		}
		else
		{
			// A penalty never takes a stock below zero.
			Assert.Equal(Math.Max(0, penaltyBefore - ev.penaltyValue), Stock((int)ev.eventPenalty));
		}
		Click("Event Popup/Button Finish");
		Assert.False(popup.activeSelf);
		Assert.Equal(Cell.contentType.Empty, cell.cellContentType);
		Assert.True(ctx.settingsPopupLite.settingsLiteButton.activeSelf);
	}

	[Fact]
	public void ATrapHurtsOnEveryMoveUntilItIsDisarmedWithMana()
	{
		Start();
		// Only the trap that hurts on every move, so the test knows which one it meets.
		Adventure(1).contentTraps = new CellContentTrapScriptableObject[] { ctx.traps[1] };
		// This floor card does not touch health, so the health checks below see only the trap.
		FloorCard("area_buff_double_gold");
		StartRun(1);
		// Two quiet moves must follow on the trap's floor: one before the disarm, one after.
		PlayUntil(() => OpenCell(Cell.contentType.Trap) != null && QuietCells().Length >= 2);
		Cell cell = OpenCell(Cell.contentType.Trap);
		CellContentTrap trap = cell.cellContentTrap.GetComponent<CellContentTrap>();
		int hp = cm.playerHPCurrent;
		// The first quiet move after the trap appears costs its penalty value.
		OpenQuietCell();
		Assert.Equal(hp - trap.trapPenaltyValue, cm.playerHPCurrent);

		int mana = cm.playerManaCurrent;
		int task = ctx.tasksManager.tasksProgress[29];
		Engine.Click(cell.cellContentTrap);
		Assert.Equal(mana - trap.trapManacost, cm.playerManaCurrent);
		Assert.Equal(Cell.contentType.Empty, cell.cellContentType);
		Assert.False(cell.cellContentTrap.activeSelf);
		Assert.Equal(task + 1, ctx.tasksManager.tasksProgress[29]);

		hp = cm.playerHPCurrent;
		// After the disarm a move costs nothing, which shows the earlier hurt came from the trap.
		OpenQuietCell();
		Assert.Equal(hp, cm.playerHPCurrent);
	}

	[Fact]
	public void ANoteIsReadForItsExperience()
	{
		Start();
		StartRun(1);
		Cell cell = PlayUntilOpen(Cell.contentType.Note);
		CellContentNote note = cell.cellContentNote.GetComponent<CellContentNote>();
		int exp = Experience();
		int runExp = cm.summaryEXPGained;
		int task = ctx.tasksManager.tasksProgress[38];

		Engine.Click(cell.cellContentNote);
		GameObject popup = Find("Adventure/Note Popup");
		Assert.True(popup.activeSelf);
		Assert.Equal(LocalizationManager.Localize(note.noteName), note.textNoteName.text);
		// The note text holds no literal backslash-n pair, so any such marker in the description
		// must have been turned into something else before display.
		Assert.DoesNotContain("\\n", note.textNoteDescription.text);
		Assert.Equal(exp + note.rewardExperienceValue, Experience());
		Assert.Equal(runExp + note.rewardExperienceValue, cm.summaryEXPGained);
		Assert.Equal(task + 1, ctx.tasksManager.tasksProgress[38]);
		Assert.Equal(Cell.contentType.Empty, cell.cellContentType);

		Click("Note Popup/Button Close");
		Assert.False(popup.activeSelf);
		Assert.True(gm.UICore.activeSelf);
		Assert.True(ctx.settingsPopupLite.settingsLiteButton.activeSelf);
	}

	[Fact]
	public void PrayingAtAShrinePaysItsPriceForItsReward()
	{
		Start();
		// The shrine that asks 10 gold for experience, and a hero with just that gold.
		Adventure(1).contentShrines = new CellContentShrineScriptableObject[] { ctx.shrines[1] };
		// The check for 0 gold after praying relies on the hero holding only these 10, since Move
		// never collects coins.
		gm.IncrementCoins(10);
		StartRun(1);
		Cell cell = PlayUntilOpen(Cell.contentType.Shrine);
		CellContentShrine shrine = cell.cellContentShrine.GetComponent<CellContentShrine>();
		int exp = Experience();
		int task = ctx.tasksManager.tasksProgress[32];

		Engine.Click(cell.cellContentShrine);
		GameObject popup = Find("Adventure/Shrine Popup");
		Assert.True(popup.activeSelf);
		Assert.True(shrine.buttonYes.interactable);
		Click("Shrine Popup/Button Pray");

		Assert.Equal(0, gm.coins);
		Assert.Equal(exp + shrine.shrineRewardValue, Experience());
		Assert.Equal(task + 1, ctx.tasksManager.tasksProgress[32]);
		Assert.False(popup.activeSelf);
		Assert.Equal(Cell.contentType.Empty, cell.cellContentType);
		Assert.True(ctx.settingsPopupLite.settingsLiteButton.activeSelf);
	}

	[Fact]
	public void ASpellCardOnTheBoardIsTakenIntoTheFirstEmptySlot()
	{
		Start();
		Wear(0, 1);
		StartRun(1);
		Cell cell = PlayUntilOpen(Cell.contentType.Skill);
		InventoryItemSkillScriptableObject spell = cell.cellContentSkill.GetComponent<CellContentSkill>().skillReference;

		Engine.Click(cell.cellContentSkill);
		GameObject popup = Find("Adventure/Skill Popup");
		Assert.True(popup.activeSelf);
		// Slot 1 holds the worn spell, so the first empty slot, slot 2, is preselected.
		Assert.True(Find("Skill Popup/Slot 2/Selected").activeSelf);
		Click("Skill Popup/Button Take");

		Assert.Same(spell, cm.allSkillCards[1].referenceSkill);
		Assert.True(cm.allSkillCards[1].gameObject.activeSelf);
		Assert.False(cm.skillCurtains[1].activeSelf);
		Assert.Same(ctx.spells[0], cm.allSkillCards[0].referenceSkill);
		Assert.False(popup.activeSelf);
		Assert.Equal(Cell.contentType.Empty, cell.cellContentType);
		Assert.True(ctx.settingsPopupLite.settingsLiteButton.activeSelf);
	}

	[Fact]
	public void SpellsRevealStrikeTheAreaHealAndHitTheirTargetForManaAndCooldown()
	{
		Start();
		Train(10, 0, 6);
		// A rogue: the warrior (the first class) pays for spells with health too.
		gm.playerClassId = 1;
		// Weapon, armor and helmet fill the three hand slots in order: spell 9 is the reveal, 7
		// the heal and 14 the area strike, as the cards are named below.
		Wear(0, 9);
		Wear(1, 7);
		Wear(2, 14);
		// The target spell comes from the board, into the slot the reveal leaves free.
		Adventure(1).contentSkills = new InventoryItemSkillScriptableObject[] { ctx.spells[0] };
		StartRun(1);
		InventoryItemSkill reveal = cm.allSkillCards[0];
		InventoryItemSkill heal = cm.allSkillCards[1];
		InventoryItemSkill area = cm.allSkillCards[2];

		int mana = cm.playerManaCurrent;
		Engine.Click(reveal.gameObject);
		// The reveal marks every enemy cell with its icon without opening any. It costs its mana
		// and starts its full cooldown, and its collider is off while it cools.
		Assert.All(Cells(Cell.contentType.Enemy), c => Assert.Same(reveal.sourceRevealEnemiesSprite, c.spriteRendererRevealIcon.sprite));
		Assert.All(Cells(Cell.contentType.Enemy), c => Assert.False(c.isOpen));
		Assert.Equal(mana - reveal.skillManacost, cm.playerManaCurrent);
		Assert.Equal(reveal.skillCooldown, reveal.skillCooldownCurrent);
		Assert.False(reveal.GetComponent<BoxCollider2D>().enabled);

		PlayUntilOpen(Cell.contentType.Enemy);
		// The enemies open at the moment of the cast are captured with their health in the same
		// order, and the area strike must lower each by the spell's damage.
		List<CellContentEnemy> open = Enemies().FindAll(e => e.parentCell.isOpen);
		List<int> hps = open.ConvertAll(e => e.enemyHP);
		mana = cm.playerManaCurrent;
		Engine.Click(area.gameObject);
		for (int i = 0; i < open.Count; i++)
		{
			Assert.Equal(hps[i] - area.skillDamage, open[i].enemyHP);
		}
		Assert.Equal(mana - area.skillManacost, cm.playerManaCurrent);
		Assert.Equal(area.skillCooldown, area.skillCooldownCurrent);

		// Health is lowered first so the heal shows; the result is capped at the maximum.
		PlayUntil(() => cm.playerHPCurrent < cm.playerHP);
		int hp = cm.playerHPCurrent;
		mana = cm.playerManaCurrent;
		Engine.Click(heal.gameObject);
		Assert.Equal(Math.Min(cm.playerHP, hp + heal.skillHealing), cm.playerHPCurrent);
		Assert.Equal(mana - heal.skillManacost, cm.playerManaCurrent);
		Assert.Equal(heal.skillCooldown, heal.skillCooldownCurrent);

		Cell skill = PlayUntilOpen(Cell.contentType.Skill);
		Engine.Click(skill.cellContentSkill);
		// Choosing slot 1 replaces the reveal. The reveal's card object now holds ctx.spells[0],
		// which is why target is the same object.
		Click("Skill Popup/Slot 1");
		Click("Skill Popup/Button Take");
		InventoryItemSkill target = reveal;
		Assert.Same(ctx.spells[0], target.referenceSkill);
		Cell cell = PlayUntilOpen(Cell.contentType.Enemy);
		CellContentEnemy enemy = Enemy(cell);
		int enemyHP = enemy.enemyHP;
		hp = cm.playerHPCurrent;
		mana = cm.playerManaCurrent;
		Engine.Click(target.gameObject);
		// A target spell only waits for its target at first: no mana is spent until the enemy is
		// clicked.
		Assert.True(target.isWaitingForTarget);
		Assert.Equal(mana, cm.playerManaCurrent);
		Engine.Click(cell.cellContentEnemy);
		// The spell strikes instead of the sword, so the enemy does not strike back.
		Assert.Equal(enemyHP - target.skillDamage, enemy.enemyHP);
		Assert.Equal(hp, cm.playerHPCurrent);
		Assert.Equal(mana - target.skillManacost, cm.playerManaCurrent);
		Assert.Equal(target.skillCooldown, target.skillCooldownCurrent);
	}

	[Fact]
	public void EachClassCardDoesWhatItsClassDoes()
	{
		Start();
		Train(20, 0, 0);
		// This weapon gives the warrior a spell, so the health cost of casting can be checked.
		Wear(0, 9);
		// Neither traps nor the floor card touch health, so the moves' healing is the class's.
		Adventure(1).contentTraps = new CellContentTrapScriptableObject[0];
		FloorCard("area_buff_double_gold");

		// Warrior: one armor point, which takes a whole blow.
		NewRun(0);
		Engine.Click(cm.classSkillCard.gameObject);
		Assert.Equal(1, cm.playerArmorCurrent);
		Assert.True(cm.armorBadge.activeSelf);
		Assert.Equal(cm.classSkillCard.skillCooldown, cm.classSkillCard.skillCooldownCurrent);
		Cell cell = PlayUntilOpen(Cell.contentType.Enemy);
		int hp = cm.playerHPCurrent;
		bool evaded = ClickAndRead(cell.cellContentEnemy).Contains(LocalizationManager.Localize("combat_text_evade"));
		Assert.Equal(hp, cm.playerHPCurrent);
		// Health stays the same either way. An evaded strike leaves the armor point unused, and a
		// landed one uses it up.
		Assert.Equal(evaded ? 1 : 0, cm.playerArmorCurrent);
		Assert.Equal(evaded, cm.armorBadge.activeSelf);
		// Spells cost the warrior health as well as mana.
		hp = cm.playerHPCurrent;
		Engine.Click(cm.allSkillCards[0].gameObject);
		// The warrior's cast takes health equal to the card's mana cost.
		Assert.Equal(hp - cm.allSkillCards[0].skillManacost, cm.playerHPCurrent);

		// Rogue: the closed key holder is marked.
		NewRun(1);
		Engine.Click(cm.classSkillCard.gameObject);
		// The holder is searched among all enemy cells, open or shut, and its closed cell carries
		// the mark.
		Cell holder = Array.Find(cm.allCells, c => c.cellContentType == Cell.contentType.Enemy && Enemy(c).hasKey);
		Assert.Same(cm.classSkillCard.sourceRevealKeySprite, holder.spriteRendererRevealIcon.sprite);
		Assert.Equal(cm.classSkillCard.skillCooldown, cm.classSkillCard.skillCooldownCurrent);

		// Wizard: the next cast is free.
		NewRun(2);
		int mana = cm.playerManaCurrent;
		Engine.Click(cm.classSkillCard.gameObject);
		Engine.Click(cm.allSkillCards[0].gameObject);
		Assert.Equal(mana, cm.playerManaCurrent);
		// After the free cast the card's shown cost is back at the spell's base cost.
		Assert.Equal(cm.allSkillCards[0].referenceSkill.skillManacost, cm.allSkillCards[0].skillManacost);

		// Phoenix: passive, the card does nothing when clicked (its rising is in Lose's test).
		NewRun(3);
		Engine.Click(cm.classSkillCard.gameObject);
		// A passive card starts no cooldown when clicked.
		Assert.Equal(0, cm.classSkillCard.skillCooldownCurrent);

		// Shapeshifter: the lower share, here health, is restored.
		NewRun(4);
		// Health is brought at least two below the maximum so the restore shows. The restore gives
		// 10, capped at the maximum.
		PlayUntil(() => cm.playerHPCurrent < cm.playerHP - 1);
		hp = cm.playerHPCurrent;
		Engine.Click(cm.classSkillCard.gameObject);
		Assert.Equal(Math.Min(cm.playerHP, hp + 10), cm.playerHPCurrent);

		// Warlock: the marked enemy is drained on every move.
		NewRun(5);
		cell = PlayUntilOpen(Cell.contentType.Enemy);
		Engine.Click(cm.classSkillCard.gameObject);
		Engine.Click(cell.cellContentEnemy);
		Assert.True(Enemy(cell).isMarkedByWarlock);
		int enemyHP = Enemy(cell).enemyHP;
		hp = cm.playerHPCurrent;
		OpenQuietCell();
		// Each move drains 3 from the marked enemy and heals the hero by no more than the enemy
		// had, capped at the maximum: an enemy at 2 health heals 2.
		Assert.Equal(enemyHP - 3, Enemy(cell).enemyHP);
		Assert.Equal(Math.Min(cm.playerHP, hp + Math.Min(3, enemyHP)), cm.playerHPCurrent);
	}

	[Fact]
	public void FloorCardsBuffDebuffAndCountDown()
	{
		Start();
		// No trap, so that only the floor card touches health.
		Adventure(1).contentTraps = new CellContentTrapScriptableObject[0];
		// Buff: every move brings experience.
		FloorCard("area_buff_experience");
		StartRun(1);
		int exp = Experience();
		OpenQuietCell();
		OpenQuietCell();
		// Two moves give two experience, one per move.
		Assert.Equal(exp + 2, Experience());
		Leave();

		// Debuff: a kill counts but brings no experience.
		FloorCard("area_debuff_no_experience");
		StartRun(1);
		exp = Experience();
		// Plays until the first kill. The kill counts, yet the summary experience stays zero.
		PlayUntil(() => cm.summaryKills > 0);
		Assert.Equal(exp, Experience());
		Assert.Equal(0, cm.summaryEXPGained);
		Leave();

		// Echo: a cast puts the hand on cooldown, but the empty slots hold no spell to cool.
		FloorCard("area_debuff_spell_hand");
		Wear(0, 9);
		StartRun(1);
		InventoryItemSkill spell = cm.allSkillCards[0];
		Engine.Click(spell.gameObject);
		Assert.Equal(spell.skillCooldown, spell.skillCooldownCurrent);
		// The echo cools the whole hand, yet the empty slots show no cooldown sprite.
		Assert.False(cm.allSkillCards[1].cardSkillCooldownSprite.enabled);
		Assert.False(cm.allSkillCards[2].cardSkillCooldownSprite.enabled);
		Leave();

		// Counter: the card counts the moves down, then strikes once.
		CellContentAreaEffectScriptableObject counter = Area("area_counter_lose_health");
		Adventure(1).contentAreaEffects = new CellContentAreaEffectScriptableObject[] { counter };
		StartRun(1);
		CellContentAreaEffect card = cm.allCells[0].cellContentAreaEffect.GetComponent<CellContentAreaEffect>();
		Assert.Equal(counter.counterValue.ToString(), card.textCardCounter.text);
		int hp = cm.playerHPCurrent;
		// counterValue minus one moves bring the label down to "1" without harm, and the next move
		// strikes. With a counter of 3, two moves leave "1" and the third costs effectValue; one
		// more move shows it does not strike again.
		for (int i = 1; i < counter.counterValue; i++)
		{
			OpenQuietCell();
		}
		Assert.Equal("1", card.textCardCounter.text);
		Assert.Equal(hp, cm.playerHPCurrent);
		OpenQuietCell();
		Assert.Equal(hp - counter.effectValue, cm.playerHPCurrent);
		OpenQuietCell();
		Assert.Equal(hp - counter.effectValue, cm.playerHPCurrent);
	}

	[Fact]
	public void AHeldPressShowsTheTooltipInsteadOfActing()
	{
		Start();
		StartRun(1);
		Cell cell = PlayUntilOpen(Cell.contentType.Coins);
		int coins = gm.coins;

		// Holding half a second shows the tooltip instead of collecting the coins.
		Engine.Hold(cell.cellContentCoins, 0.5f, null);
		// The tooltip showed while held (its texts stay) and went with the release.
		Assert.Equal(LocalizationManager.Localize("tooltip_content_coins_header"), cm.textTooltipHeader.text);
		// The header must differ from its key, since a missing key's localized text would be the
		// key itself.
		Assert.NotEqual("tooltip_content_coins_header", cm.textTooltipHeader.text);
		Assert.False(cm.tooltip.activeSelf);
		Assert.Equal(coins, gm.coins);
		Assert.Equal(Cell.contentType.Coins, cell.cellContentType);

		Engine.Hold(cm.classSkillCard.gameObject, 0.5f, null);
		// A hold on the class card neither uses it nor starts its cooldown, so no armor is gained.
		Assert.Equal(0, cm.classSkillCard.skillCooldownCurrent);
		Assert.Equal(0, cm.playerArmorCurrent);

		Engine.Click(cell.cellContentCoins);
		Assert.True(gm.coins > coins);
	}

	[Fact]
	public void DeathEndsTheRunWithTheSummaryAChestAndTheMenu()
	{
		Start();
		StartRun(1);
		int chests = BusyChestSlots();
		// With no training, the run ends in death. Move never clicks the entrance, so leaving is
		// not what ends it.
		PlayUntil(() => !gm.isAdventurePending);

		Assert.Equal(0, cm.playerHPCurrent);
		Assert.True(cm.summaryScreen.activeSelf);
		Assert.Equal(LocalizationManager.Localize("summary_header_death"), cm.textSummaryHeader.text);
		Assert.Equal(LocalizationManager.Localize("summary_score", gm.scoreFloorMax[0]), cm.textSummaryScore.text);
		Assert.True(gm.scoreFloorMax[0] > 0);
		// The run grants one chest into a free slot.
		Assert.Equal(chests + 1, BusyChestSlots());
		Assert.True(cm.summaryChestSpriteRenderer.enabled);
		Assert.True(ctx.metagame.activeSelf);
		Assert.False(ctx.adventure.activeSelf);
		Assert.True(cm.musicThemes[0].isPlaying);
		Click("Summary/Button Close");
		Assert.False(cm.summaryScreen.activeSelf);

		// The run is over for good: a restart shows the menu.
		Start();
		Assert.False(gm.isAdventurePending);
		Assert.False(ctx.adventure.activeSelf);
	}

	[Fact]
	public void LeavingByTheEntranceScoresTheRunAndGrantsChestsUntilTheSlotsAreFull()
	{
		Start();
		Train(10, 0, 0);
		StartRun(1);
		// The ten strength points let the hero reach floor 2 before leaving.
		PlayUntil(() => cm.currentFloor == 2);
		int coins = gm.coins;
		string floor = LocalizationManager.Localize("summary_floor", cm.currentFloor);
		string kills = LocalizationManager.Localize("summary_kills", cm.summaryKills);

		// Leaving by the entrance costs no gold.
		Click("Entrance");

		Assert.False(gm.isAdventurePending);
		Assert.Equal(LocalizationManager.Localize("summary_header_leave"), cm.textSummaryHeader.text);
		Assert.Equal(floor, cm.textSummaryFloor.text);
		Assert.Equal(kills, cm.textSummaryKills.text);
		int score = gm.scoreFloorMax[0];
		Assert.Equal(LocalizationManager.Localize("summary_score", score), cm.textSummaryScore.text);
		Assert.Equal(coins, gm.coins);
		Assert.True(ctx.metagame.activeSelf);

		// Short runs fill the other slots, then find them all busy; the record stays the best.
		while (BusyChestSlots() < ctx.chestsManager.chests.Count)
		{
			// Each pass closes the summary and plays a run left at once. The pass must take one
			// more slot, or the loop would not end.
			Click("Summary/Button Close");
			StartRun(1);
			Leave();
		}
		// With every slot busy, one more run shows the busy text and no chest sprite.
		Click("Summary/Button Close");
		StartRun(1);
		Leave();
		Assert.Equal(LocalizationManager.Localize("summary_chest_busy"), cm.textSummaryChest.text);
		Assert.False(cm.summaryChestSpriteRenderer.enabled);
		// The short runs end on floor 1, so the best score from the first run stays.
		Assert.Equal(score, gm.scoreFloorMax[0]);
	}

	[Fact]
	public void ARestartResumesThePendingRunWhereItWas()
	{
		Start();
		Train(10, 0, 0);
		Wear(0, 9);
		StartRun(1);
		PlayUntil(() => OpenCell(Cell.contentType.Key) != null && OpenCell(Cell.contentType.Exit) != null);
		// Cast just before leaving, so that the next floor is saved with the cooldowns running.
		Engine.Click(cm.allSkillCards[0].gameObject);
		// The warrior's card also gives the armor point that the resumed run must keep.
		Engine.Click(cm.classSkillCard.gameObject);
		Engine.Click(OpenCell(Cell.contentType.Key).cellContentKey);
		Engine.Click(OpenCell(Cell.contentType.Exit).cellContentExit);
		int hp = cm.playerHPCurrent;
		int mana = cm.playerManaCurrent;
		int kills = cm.summaryKills;
		int runExp = cm.summaryEXPGained;
		int spellCooldown = cm.allSkillCards[0].skillCooldownCurrent;
		int classCooldown = cm.classSkillCard.skillCooldownCurrent;
		// Both cooldowns must still run on the new floor, or the restart would have nothing to
		// keep.
		Assert.True(spellCooldown > 0 && classCooldown > 0);

		// A second Start plays the restart of the game.
		Start();

		Assert.True(gm.isAdventurePending);
		Assert.True(ctx.adventure.activeSelf);
		Assert.False(ctx.metagame.activeSelf);
		Assert.Equal(2, cm.currentFloor);
		// Resuming counts no new run.
		Assert.Equal(1, gm.adventureRunsCounter[0]);
		Assert.Equal(hp, cm.playerHPCurrent);
		Assert.Equal(mana, cm.playerManaCurrent);
		Assert.Equal(1, cm.playerArmorCurrent);
		Assert.True(cm.armorBadge.activeSelf);
		Assert.Equal(kills, cm.summaryKills);
		Assert.Equal(runExp, cm.summaryEXPGained);
		Assert.Same(ctx.spells[8], cm.allSkillCards[0].referenceSkill);
		Assert.Equal(spellCooldown, cm.allSkillCards[0].skillCooldownCurrent);
		Assert.Equal(classCooldown, cm.classSkillCard.skillCooldownCurrent);
		Assert.Equal("2", cm.allCells[0].textCurrentFloor.text);
		Assert.Single(Cells(Cell.contentType.Exit));
		// The resumed floor must still be playable through to its exit.
		Assert.True(PlayUntil(() => cm.currentFloor == 3));
	}

	// Rules and error paths.

	[Fact]
	public void HealthManaAndArmorStayWithinTheirBounds()
	{
		Start();
		StartRun(1);
		// An overheal caps at the maximum, and a large negative restore floors at zero.
		cm.RestorePlayerHP(1000, 3, 28, 0);
		Assert.Equal(cm.playerHP, cm.playerHPCurrent);
		// A spoiled potion hurts, but not below nothing.
		cm.RestorePlayerHP(-1000, 3, 28, 0);
		Assert.Equal(0, cm.playerHPCurrent);
		// Health is raised to 5 first so the decrement has something to take.
		cm.RestorePlayerHP(5, 3, 28, 0);
		cm.DecrementPlayerHP(1000);
		Assert.Equal(0, cm.playerHPCurrent);
		Assert.Equal("0/" + cm.playerHP, cm.textPlayerHealth.text);

		cm.RestorePlayerMP(1000);
		Assert.Equal(cm.playerMana, cm.playerManaCurrent);
		cm.DecrementPlayerMP(1000);
		Assert.Equal(0, cm.playerManaCurrent);

		// Taking 5 armor from 2 floors at 0 and hides the badge.
		cm.IncrementPlayerArmor(2);
		cm.DecrementPlayerArmor(5);
		Assert.Equal(0, cm.playerArmorCurrent);
		Assert.False(cm.armorBadge.activeSelf);
	}

	[Fact]
	public void LoseEndsTheRunOnlyWhenTheHeroHasNoHealthUnlessThePhoenixRises()
	{
		Start();
		// Class 3 is the one the class-card test calls the phoenix.
		gm.playerClassId = 3;
		StartRun(1);
		int chests = BusyChestSlots();
		// With health left, Lose keeps the run pending and shows no summary.
		cm.Lose();
		Assert.True(gm.isAdventurePending);
		Assert.False(cm.summaryScreen.activeSelf);

		// The phoenix rises once with 1 health and 10 armor; with its card cooling, it dies.
		cm.DecrementPlayerHP(cm.playerHPCurrent);
		cm.Lose();
		Assert.True(gm.isAdventurePending);
		Assert.Equal(1, cm.playerHPCurrent);
		Assert.Equal(10, cm.playerArmorCurrent);
		Assert.Equal(cm.classSkillCard.skillCooldown, cm.classSkillCard.skillCooldownCurrent);
		// A second death while the card is cooling ends the run.
		cm.DecrementPlayerHP(1);
		cm.Lose();
		Assert.False(gm.isAdventurePending);
		// Callers call it after every blow: once the run is over, nothing more happens.
		cm.Lose();
		// Only one chest is granted for the run, despite the extra Lose.
		Assert.Equal(chests + 1, BusyChestSlots());
	}

	[Fact]
	public void ARunResumedOnItsFirstFloorKeepsNoCooldownOfTheRunBefore()
	{
		Start();
		Wear(0, 9);
		StartRun(1);
		Engine.Click(cm.allSkillCards[0].gameObject);
		Engine.Click(cm.classSkillCard.gameObject);
		// Leaving and starting again must clear the cooldowns of the run before. The restart below
		// must not bring them back from the save either.
		Leave();
		Click("Summary/Button Close");
		StartRun(1);
		Assert.Equal(0, cm.allSkillCards[0].skillCooldownCurrent);
		Assert.Equal(0, cm.classSkillCard.skillCooldownCurrent);

		Start();

		Assert.True(gm.isAdventurePending);
		Assert.Equal(0, cm.allSkillCards[0].skillCooldownCurrent);
		Assert.Equal(0, cm.classSkillCard.skillCooldownCurrent);
		// The class card is clickable again, as its collider shows.
		Assert.True(cm.classSkillCard.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void TheExitStaysShutUntilAKeyMeetsItOpen()
	{
		Start();
		Train(20, 0, 0);
		StartRun(1);
		// A floor where the key drops before the exit is found: the key waits on the board.
		Cell key = PlayUntilOpen(Cell.contentType.Key);
		// While the exit is already open once the key appears, the test plays on to the next floor
		// and looks again, until a floor shows the key first.
		while (OpenCell(Cell.contentType.Exit) != null)
		{
			int next = cm.currentFloor + 1;
			PlayUntil(() => cm.currentFloor == next);
			key = PlayUntilOpen(Cell.contentType.Key);
		}
		int floor = cm.currentFloor;
		// With no open exit, the key cannot be used and stays on the board.
		Engine.Click(key.cellContentKey);
		Assert.True(key.cellContentKey.activeSelf);
		Assert.Equal(Cell.contentType.Key, key.cellContentType);

		Cell exit = PlayUntilOpen(Cell.contentType.Exit);
		Engine.Click(exit.cellContentExit);
		// A locked exit ignores the click, so the floor does not change.
		Assert.Equal(floor, cm.currentFloor);
		Assert.True(exit.cellContentExit.GetComponent<CellContentExit>().isLocked);

		Engine.Click(key.cellContentKey);
		Engine.Click(exit.cellContentExit);
		Assert.Equal(floor + 1, cm.currentFloor);
	}

	[Fact]
	public void WhatTheHeroCannotPayForIsRefused()
	{
		Start();
		// After the first cast of spell 14, mana is below the costs of both other spells, which
		// the assert below checks.
		Wear(0, 14);
		Wear(1, 14);
		Wear(2, 1);
		Adventure(1).contentShrines = new CellContentShrineScriptableObject[] { ctx.shrines[1] };
		// A floor card that gives no mana back.
		FloorCard("area_buff_double_gold");
		StartRun(1);
		Engine.Click(cm.allSkillCards[0].gameObject);
		int mana = cm.playerManaCurrent;
		Assert.True(mana < cm.allSkillCards[1].skillManacost && mana < cm.allSkillCards[2].skillManacost);

		// Spells: no cast, no cooldown, no target awaited.
		Engine.Click(cm.allSkillCards[1].gameObject);
		Assert.Equal(0, cm.allSkillCards[1].skillCooldownCurrent);
		Engine.Click(cm.allSkillCards[2].gameObject);
		// A target spell the hero cannot pay for does not even start waiting for a target.
		Assert.False(cm.allSkillCards[2].isWaitingForTarget);
		Assert.Equal(mana, cm.playerManaCurrent);

		// A trap stays armed.
		Cell trap = PlayUntilOpen(Cell.contentType.Trap);
		mana = cm.playerManaCurrent;
		Assert.True(mana < trap.cellContentTrap.GetComponent<CellContentTrap>().trapManacost);
		Engine.Click(trap.cellContentTrap);
		Assert.Equal(Cell.contentType.Trap, trap.cellContentType);
		Assert.Equal(mana, cm.playerManaCurrent);

		// A shrine's price in gold the hero lacks: praying is off.
		Cell shrine = PlayUntilOpen(Cell.contentType.Shrine);
		Engine.Click(shrine.cellContentShrine);
		Assert.False(shrine.cellContentShrine.GetComponent<CellContentShrine>().buttonYes.interactable);
		int exp = Experience();
		Click("Shrine Popup/Button Pray");
		Assert.Equal(exp, Experience());
		Click("Shrine Popup/Button Decline");
		Assert.Equal(Cell.contentType.Shrine, shrine.cellContentType);
	}

	[Fact]
	public void EveryFloorOfEveryAdventureCanBeLeft()
	{
		Start();
		foreach (AdventureStarter starter in ctx.adventureStarters)
		{
			for (int floor = 1; floor <= starter.bossFloor + 1; floor++)
			{
				// Each floor from 1 to one past the boss floor is built directly with
				// ConfigureCellsManager and GenerateCellsField, without play.
				starter.ConfigureCellsManager();
				cm.currentFloor = floor;
				cm.GenerateCellsField();

				Assert.Single(Cells(Cell.contentType.Exit));
				List<CellContentEnemy> enemies = Enemies();
				Assert.Single(enemies, e => e.hasKey);
				Assert.Equal(floor == starter.bossFloor, enemies.Exists(e => e.isBoss && e.hasKey));
				// The set follows the floor thresholds: hardFloor and above use set 3, normalFloor
				// and above set 2, and lower floors set 1. Bosses are exempt.
				CellContentEnemyScriptableObject[] set = floor >= starter.hardFloor ? starter.contentEnemies3 : floor >= starter.normalFloor ? starter.contentEnemies2 : starter.contentEnemies1;
				Assert.All(enemies, e => Assert.True(e.isBoss || Array.IndexOf(set, e.referenceEnemy) >= 0));
				Assert.True(cm.allCells[0].isOpen);
				// A floor card that holds the key back lets it go within the moves the board has.
				CellContentAreaEffect card = cm.allCells[0].cellContentAreaEffect.GetComponent<CellContentAreaEffect>();
				Assert.True(card.areaSubtype != CellContentAreaEffect.Subtype.Key || card.counterValue < cm.allCells.Length - 1);
			}
		}
	}

	// Helpers: what the player does, and where to look.

	AdventureStarter Adventure(int tier)
	{
		// Tiers count from 1 and the starters list from 0.
		return ctx.adventureStarters[tier - 1];
	}

	// The map's marker opens the journal on the adventure's page; a click on the page starts it.
	void StartRun(int tier)
	{
		GameObject page = Find("Adventure " + tier);
		// A hidden page is first opened with its marker. The page click must then be accepted, or
		// the test fails here.
		if (!page.activeInHierarchy)
		{
			Engine.Click(Find("Marker " + tier));
		}
		Assert.True(Engine.Click(page));
	}

	void Leave()
	{
		Assert.True(Click("Entrance"));
	}

	// A run of another class: classes 2-5 unlock with quests, so the hero's saved class is set.
	void NewRun(int classId)
	{
		// Any pending run is ended through the summary first, so StartRun starts from the map.
		if (gm.isAdventurePending)
		{
			Leave();
			Click("Summary/Button Close");
		}
		gm.playerClassId = classId;
		StartRun(1);
	}

	// A hero who spent points on the hero page.
	void Train(int strength, int agility, int intellect)
	{
		// The points are granted first so that each call below has one to spend, leaving the total
		// as it was.
		gm.attributePoints = gm.attributePoints + strength + agility + intellect;
		for (int i = 0; i < strength; i++)
		{
			gm.AddSTR();
		}
		for (int i = 0; i < agility; i++)
		{
			gm.AddAGI();
		}
		for (int i = 0; i < intellect; i++)
		{
			gm.AddINT();
		}
	}

	// Wears an item of the inventory's type (0 weapon, 1 armor, 2 helmet) enchanted with the spell.
	void Wear(int inventory, int spellId)
	{
		// The first tier-1 asset of that type names the item. The spell comes from skillID, not
		// from the asset.
		InventoryItemScriptableObject asset = ctx.items.Find(i => i.itemTier == 1 && (int)i.itemType == inventory);
		InventoryItem item = new InventoryItem();
		item.itemType = (InventoryItem.Type)inventory;
		item.itemTier = 1;
		item.itemName = asset.itemName;
		item.referenceID = asset.referenceID;
		item.skillID = spellId;
		Inventory bag = gm.inventories[inventory];
		bag.AddItem(new List<InventoryItem> { item });
		// The added item is last in the bag, so its index is Count - 1.
		bag.EquipItem(bag.items.Count - 1);
	}

	// Starts on the boss floor (a short test can't clear nine floors) and beats the boss.
	Cell BeatTheBoss()
	{
		Train(30, 10, 0);
		Adventure(1).startingFloor = Adventure(1).bossFloor;
		StartRun(1);
		// The boss cell is found while still shut, so PlayUntil can wait on that cell.
		Cell boss = Array.Find(cm.allCells, c => c.cellContentType == Cell.contentType.Enemy && Enemy(c).isBoss);
		PlayUntil(() => boss.isOpen && boss.cellContentType != Cell.contentType.Enemy);
		// The exit must be open as well, since the callers click it right after.
		PlayUntil(() => OpenCell(Cell.contentType.Exit) != null);
		return boss;
	}

	// One move of a plain player: a blow at an open enemy, else a lit cell opened, else the key to
	// an open exit, else through the unlocked exit. False when nothing is left to do.
	bool Move()
	{
		Cell enemy = OpenCell(Cell.contentType.Enemy);
		if (enemy != null)
		{
			return Engine.Click(enemy.cellContentEnemy);
		}
		Cell lit = LitCell();
		if (lit != null)
		{
			return Engine.Click(lit.gameObject);
		}
		Cell exit = OpenCell(Cell.contentType.Exit);
		Cell key = OpenCell(Cell.contentType.Key);
		// With both open, the key is taken first; the next move then goes through the exit.
		if (exit != null && key != null)
		{
			return Engine.Click(key.cellContentKey);
		}
		// False when no exit is open or the click is refused, which stops PlayUntil.
		return exit != null && Engine.Click(exit.cellContentExit);
	}

	bool PlayUntil(Func<bool> done)
	{
		// Checks done before each move. The loop stops after 500 moves, when the run ends or when
		// Move has nothing to do, and the result is done's value at the end.
		for (int i = 0; i < 500 && !done(); i++)
		{
			if (!gm.isAdventurePending || !Move())
			{
				break;
			}
		}
		return done();
	}

	Cell PlayUntilOpen(Cell.contentType type)
	{
		Assert.True(PlayUntil(() => OpenCell(type) != null), "no " + type + " opened up to floor " + cm.currentFloor);
		return OpenCell(type);
	}

	Cell OpenCell(Cell.contentType type)
	{
		return Array.Find(cm.allCells, c => c.isOpen && c.cellContentType == type);
	}

	Cell LitCell()
	{
		// Takes the first cell in allCells order that is shut, lit and not blocked.
		return Array.Find(cm.allCells, c => !c.isOpen && !c.isDimmed && !c.isBlocked);
	}

	// Lit cells without an enemy: opening one blocks nothing.
	Cell[] QuietCells()
	{
		return Array.FindAll(cm.allCells, c => !c.isOpen && !c.isDimmed && !c.isBlocked && c.cellContentType != Cell.contentType.Enemy);
	}

	void OpenQuietCell()
	{
		// With no quiet cell left, indexing the empty array throws and the test fails.
		Assert.True(Engine.Click(QuietCells()[0].gameObject));
	}

	Cell[] Cells(Cell.contentType type)
	{
		return Array.FindAll(cm.allCells, c => c.cellContentType == type);
	}

	static CellContentEnemy Enemy(Cell cell)
	{
		return cell.cellContentEnemy.GetComponent<CellContentEnemy>();
	}

	List<CellContentEnemy> Enemies()
	{
		List<CellContentEnemy> enemies = new List<CellContentEnemy>();
		foreach (Cell cell in Cells(Cell.contentType.Enemy))
		{
			enemies.Add(Enemy(cell));
		}
		return enemies;
	}

	static GameObject Card(Cell cell)
	{
		// Types not listed here, such as Key, fall to the floor card.
		switch (cell.cellContentType)
		{
			case Cell.contentType.Exit: return cell.cellContentExit;
			case Cell.contentType.Enemy: return cell.cellContentEnemy;
			case Cell.contentType.Coins: return cell.cellContentCoins;
			case Cell.contentType.Health: return cell.cellContentHealth;
			case Cell.contentType.Mana: return cell.cellContentMana;
			case Cell.contentType.Gems: return cell.cellContentGems;
			case Cell.contentType.Event: return cell.cellContentEvent;
			case Cell.contentType.Trap: return cell.cellContentTrap;
			case Cell.contentType.Note: return cell.cellContentNote;
			case Cell.contentType.Shrine: return cell.cellContentShrine;
			case Cell.contentType.Skill: return cell.cellContentSkill;
			default: return cell.cellContentAreaEffect;
		}
	}

	CellContentAreaEffectScriptableObject Area(string name)
	{
		// Finds the effect by asset name; null when none has that name.
		return Array.Find(ctx.areaEffects, a => a.name == name);
	}

	// The only floor card the first adventure deals.
	void FloorCard(string name)
	{
		Adventure(1).contentAreaEffects = new CellContentAreaEffectScriptableObject[] { Area(name) };
	}

	// A click once the earlier combat texts are gone: the texts it raised.
	List<string> ClickAndRead(GameObject go)
	{
		Engine.Wait(1.1f);
		Engine.Click(go);
		List<string> texts = new List<string>();
		// The whole pool is scanned, and only texts still active after the click are kept.
		foreach (GameObject text in ctx.combatTextsPool.combatTextsPool)
		{
			if (text.activeSelf)
			{
				texts.Add(text.GetComponent<TMPro.TMP_Text>().text);
			}
		}
		return texts;
	}

	int BusyChestSlots()
	{
		// A slot counts as busy when its chestTier is not 0.
		return ctx.chestsManager.chests.FindAll(c => c.chestTier != 0).Count;
	}

	// All the experience the hero gained, levels included.
	int Experience()
	{
		int experience = gm.playerEXP;
		// Adds the milestone of every level below the current one: level 3 with 5 experience and
		// milestones 10 and 20 gives 35.
		for (int level = 1; level < gm.playerLVL; level++)
		{
			experience = experience + gm.playerEXPMilestones[level - 1];
		}
		return experience;
	}

	// What an event's reward or penalty changes, in their enums' order: gold, gems, experience,
	// health, mana.
	int Stock(int kind)
	{
		// The array is built afresh on each call from current values, and kind indexes it
		// directly.
		int[] stock = { gm.coins, gm.gems, Experience(), cm.playerHPCurrent, cm.playerManaCurrent };
		return stock[kind];
	}

	int StockMax(int kind)
	{
		// Gold, gems and experience use int.MaxValue, so the Min in the event test leaves them
		// uncapped.
		int[] max = { int.MaxValue, int.MaxValue, int.MaxValue, cm.playerHP, cm.playerMana };
		return max[kind];
	}
}
