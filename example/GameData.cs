using System;
using System.Collections.Generic;
using System.Reflection;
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
	// The entries of Adventures.json, which goes by tier, as the starters are indexed by tier - 1.
	public JsonElement adventures;
}

public static class GameData
{
	public static void Load(SceneContext ctx)
	{
		// Tasks.json goes by task id, as TasksManager indexes its arrays by it.
		ctx.tasks = LoadAssets<TaskScriptableObject>("Tasks").ToArray();
		ctx.items = LoadAssets<InventoryItemScriptableObject>("Items");
		// Skills.json goes by reference id, as GameManager reads allSkills[id - 1].
		ctx.spells = LoadAssets<InventoryItemSkillScriptableObject>("Skills");
		// ClassSkills.json goes by skill type, one per class at the class id.
		ctx.classSkills = LoadAssets<ClassSkillScriptableObject>("ClassSkills").ToArray();
		ctx.enemies = LoadAssets<CellContentEnemyScriptableObject>("Enemies").ToArray();
		ctx.events = LoadAssets<CellContentEventScriptableObject>("Events").ToArray();
		ctx.traps = LoadAssets<CellContentTrapScriptableObject>("Traps").ToArray();
		ctx.notes = LoadAssets<CellContentNoteScriptableObject>("Notes").ToArray();
		ctx.shrines = LoadAssets<CellContentShrineScriptableObject>("Shrines").ToArray();
		ctx.areaEffects = LoadAssets<CellContentAreaEffectScriptableObject>("AreaEffects").ToArray();
		using (JsonDocument document = JsonDocument.Parse(Resources.Load<TextAsset>("Data/Adventures").text))
		{
			ctx.adventures = document.RootElement.GetProperty("items").Clone();
		}
	}

	// Every element of the file's "items" array becomes one asset named by its "name". The art is
	// not loaded, so each sprite field gets a blank sprite.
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
				foreach (FieldInfo field in typeof(T).GetFields())
				{
					if (field.FieldType == typeof(Sprite))
					{
						field.SetValue(asset, new Sprite());
					}
				}
				assets.Add(asset);
			}
		}
		return assets;
	}

	// The starter at index takes the inspector values of the adventure entry at index. JsonUtility
	// copies the plain fields and leaves out the assets, which the entry names and are resolved here.
	public static void LoadAdventure(SceneContext ctx, int index, AdventureStarter starter)
	{
		JsonElement entry = ctx.adventures[index];
		JsonUtility.FromJsonOverwrite(entry.GetRawText(), starter);
		starter.contentEnemies1 = Find(ctx.enemies, entry.GetProperty("contentEnemies1"));
		starter.contentEnemies2 = Find(ctx.enemies, entry.GetProperty("contentEnemies2"));
		starter.contentEnemies3 = Find(ctx.enemies, entry.GetProperty("contentEnemies3"));
		starter.contentEvents = Find(ctx.events, entry.GetProperty("contentEvents"));
		starter.contentTraps = Find(ctx.traps, entry.GetProperty("contentTraps"));
		starter.contentNotes = Find(ctx.notes, entry.GetProperty("contentNotes"));
		starter.contentShrines = Find(ctx.shrines, entry.GetProperty("contentShrines"));
		starter.contentSkills = Find(ctx.spells, entry.GetProperty("contentSkills"));
		starter.contentAreaEffects = Find(ctx.areaEffects, entry.GetProperty("contentAreaEffects"));
		starter.bossReference = Find(ctx.enemies, entry.GetProperty("bossReference").GetString());
	}

	static T[] Find<T>(IList<T> assets, JsonElement names) where T : ScriptableObject
	{
		T[] found = new T[names.GetArrayLength()];
		for (int i = 0; i < found.Length; i++)
		{
			found[i] = Find(assets, names[i].GetString());
		}
		return found;
	}

	// A name that no asset carries is a slip in the data files, so it stops the load.
	static T Find<T>(IList<T> assets, string name) where T : ScriptableObject
	{
		for (int i = 0; i < assets.Count; i++)
		{
			if (assets[i].name == name)
			{
				return assets[i];
			}
		}
		throw new InvalidOperationException("Game data: no asset named " + name);
	}
}
