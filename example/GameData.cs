using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

// The game data, loaded from the JSON files in src/Resources/Data as the engine would load the
// ScriptableObject assets. Each kind is shared here under the order its readers index it by.
public partial class SceneContext
{
	public TaskScriptableObject[] tasks;
	public List<InventoryItemScriptableObject> items;
	public List<InventoryItemSkillScriptableObject> spells;
	public ClassSkillScriptableObject[] classSkills;
	public CellContentEnemyScriptableObject[] enemies;
	public CellContentEventScriptableObject[] events;
	public CellContentTrapScriptableObject[] traps;
	public CellContentNoteScriptableObject[] notes;
	public CellContentShrineScriptableObject[] shrines;
	public CellContentAreaEffectScriptableObject[] areaEffects;
	public AdventureData[] adventures;
}

// One adventure's inspector values for its AdventureStarter. The plain fields carry the starter's
// own names, so that JsonUtility copies them across; the content arrays are the resolved assets.
[Serializable]
public class AdventureData
{
	public string questName;
	public string questDescription;
	public string quest0Name;
	public string quest1Name;
	public string quest0Summary;
	public string quest1Summary;
	public string stringArtifactName;
	public string stringArtifactEffect;
	public int tier;
	public int startingFloor;
	public int bossFloor;
	public int normalFloor;
	public int hardFloor;
	public int healthContentChance1;
	public int healthContentChance2;
	public int manaContentChance1;
	public int manaContentChance2;
	public int coinsContentChance1;
	public int coinsContentChance2;
	public int gemsContentChance1;
	public int gemsContentChance2;

	// Assets are not serialized: the data file names them, and Load resolves the names.
	[NonSerialized] public CellContentEnemyScriptableObject[] contentEnemies1;
	[NonSerialized] public CellContentEnemyScriptableObject[] contentEnemies2;
	[NonSerialized] public CellContentEnemyScriptableObject[] contentEnemies3;
	[NonSerialized] public CellContentEventScriptableObject[] contentEvents;
	[NonSerialized] public CellContentTrapScriptableObject[] contentTraps;
	[NonSerialized] public CellContentNoteScriptableObject[] contentNotes;
	[NonSerialized] public CellContentShrineScriptableObject[] contentShrines;
	[NonSerialized] public InventoryItemSkillScriptableObject[] contentSkills;
	[NonSerialized] public CellContentAreaEffectScriptableObject[] contentAreaEffects;
	[NonSerialized] public CellContentEnemyScriptableObject bossReference;

	public void ApplyTo(AdventureStarter starter)
	{
		JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(this), starter);
		starter.contentEnemies1 = contentEnemies1;
		starter.contentEnemies2 = contentEnemies2;
		starter.contentEnemies3 = contentEnemies3;
		starter.contentEvents = contentEvents;
		starter.contentTraps = contentTraps;
		starter.contentNotes = contentNotes;
		starter.contentShrines = contentShrines;
		starter.contentSkills = contentSkills;
		starter.contentAreaEffects = contentAreaEffects;
		starter.bossReference = bossReference;
	}
}

public static class GameData
{
	// The name lists of one adventure's entry in Adventures.json.
	[Serializable]
	class AdventureContentNames
	{
		public string[] contentEnemies1;
		public string[] contentEnemies2;
		public string[] contentEnemies3;
		public string[] contentEvents;
		public string[] contentTraps;
		public string[] contentNotes;
		public string[] contentShrines;
		public string[] contentSkills;
		public string[] contentAreaEffects;
		public string bossReference;
	}

	public static void Load(SceneContext ctx)
	{
		ctx.tasks = LoadAssets<TaskScriptableObject>("Tasks").ToArray();
		// TasksManager indexes its arrays by task id.
		Array.Sort(ctx.tasks, (a, b) => a.taskId.CompareTo(b.taskId));

		ctx.items = LoadAssets<InventoryItemScriptableObject>("Items");
		for (int i = 0; i < ctx.items.Count; i++)
		{
			ctx.items[i].itemSpriteMale = new Sprite();
			ctx.items[i].itemSpriteFemale = new Sprite();
			ctx.items[i].itemIconSprite = new Sprite();
		}

		// GameManager reads allSkills[id - 1], so the list goes by reference id.
		ctx.spells = LoadAssets<InventoryItemSkillScriptableObject>("Skills");
		ctx.spells.Sort((a, b) => a.skillReferenceID.CompareTo(b.skillReferenceID));
		for (int i = 0; i < ctx.spells.Count; i++)
		{
			ctx.spells[i].skillSprite = new Sprite();
			ctx.spells[i].skillIconSprite = new Sprite();
		}

		// One class skill per class, at the class id.
		ctx.classSkills = LoadAssets<ClassSkillScriptableObject>("ClassSkills").ToArray();
		Array.Sort(ctx.classSkills, (a, b) => a.skillType.CompareTo(b.skillType));
		for (int i = 0; i < ctx.classSkills.Length; i++)
		{
			ctx.classSkills[i].skillSprite = new Sprite();
		}

		ctx.enemies = LoadAssets<CellContentEnemyScriptableObject>("Enemies").ToArray();
		for (int i = 0; i < ctx.enemies.Length; i++)
		{
			ctx.enemies[i].enemySprite = new Sprite();
			ctx.enemies[i].questItemSprite = new Sprite();
		}

		ctx.events = LoadAssets<CellContentEventScriptableObject>("Events").ToArray();
		for (int i = 0; i < ctx.events.Length; i++)
		{
			ctx.events[i].eventContentSprite = new Sprite();
		}

		ctx.traps = LoadAssets<CellContentTrapScriptableObject>("Traps").ToArray();
		for (int i = 0; i < ctx.traps.Length; i++)
		{
			ctx.traps[i].trapCellContentSprite = new Sprite();
		}

		ctx.notes = LoadAssets<CellContentNoteScriptableObject>("Notes").ToArray();

		ctx.shrines = LoadAssets<CellContentShrineScriptableObject>("Shrines").ToArray();
		for (int i = 0; i < ctx.shrines.Length; i++)
		{
			ctx.shrines[i].shrineCellContentSprite = new Sprite();
		}

		ctx.areaEffects = LoadAssets<CellContentAreaEffectScriptableObject>("AreaEffects").ToArray();
		for (int i = 0; i < ctx.areaEffects.Length; i++)
		{
			ctx.areaEffects[i].areaSprite = new Sprite();
		}

		LoadAdventures(ctx);
	}

	// Every element of the file's "items" array becomes one asset named by its "name".
	static List<T> LoadAssets<T>(string kind) where T : ScriptableObject
	{
		List<T> assets = new List<T>();
		using (JsonDocument document = JsonDocument.Parse(Resources.Load<TextAsset>("Data/" + kind).text))
		{
			foreach (JsonElement element in document.RootElement.GetProperty("items").EnumerateArray())
			{
				T asset = ScriptableObject.CreateInstance<T>();
				JsonUtility.FromJsonOverwrite(element.GetRawText(), asset);
				asset.name = element.GetProperty("name").GetString();
				assets.Add(asset);
			}
		}
		return assets;
	}

	static void LoadAdventures(SceneContext ctx)
	{
		List<AdventureData> adventures = new List<AdventureData>();
		using (JsonDocument document = JsonDocument.Parse(Resources.Load<TextAsset>("Data/Adventures").text))
		{
			foreach (JsonElement element in document.RootElement.GetProperty("items").EnumerateArray())
			{
				AdventureData adventure = new AdventureData();
				JsonUtility.FromJsonOverwrite(element.GetRawText(), adventure);
				AdventureContentNames names = new AdventureContentNames();
				JsonUtility.FromJsonOverwrite(element.GetRawText(), names);
				adventure.contentEnemies1 = Find(ctx.enemies, names.contentEnemies1);
				adventure.contentEnemies2 = Find(ctx.enemies, names.contentEnemies2);
				adventure.contentEnemies3 = Find(ctx.enemies, names.contentEnemies3);
				adventure.contentEvents = Find(ctx.events, names.contentEvents);
				adventure.contentTraps = Find(ctx.traps, names.contentTraps);
				adventure.contentNotes = Find(ctx.notes, names.contentNotes);
				adventure.contentShrines = Find(ctx.shrines, names.contentShrines);
				adventure.contentSkills = Find(ctx.spells.ToArray(), names.contentSkills);
				adventure.contentAreaEffects = Find(ctx.areaEffects, names.contentAreaEffects);
				adventure.bossReference = Find(ctx.enemies, new string[] { names.bossReference })[0];
				adventures.Add(adventure);
			}
		}
		// The starters are indexed by tier - 1.
		adventures.Sort((a, b) => a.tier.CompareTo(b.tier));
		ctx.adventures = adventures.ToArray();
	}

	// A name that no asset carries is a slip in the data files, so it stops the load.
	static T[] Find<T>(T[] assets, string[] names) where T : ScriptableObject
	{
		T[] found = new T[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			for (int j = 0; j < assets.Length; j++)
			{
				if (assets[j].name == names[i])
				{
					found[i] = assets[j];
				}
			}
			if (found[i] == null)
			{
				throw new InvalidOperationException("Game data: no asset named " + names[i]);
			}
		}
		return found;
	}
}
