using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

// Starts the game as the engine does (the scene, every Awake, then frames) and reads the player's
// actions as typed lines. After each action it prints the texts that changed on screen.
public static class Program
{
	const string Help = "click NAME | hold NAME [SECONDS] | hover NAME | unhover | drag DX DY | slide NAME VALUE | wait SECONDS | show [NAME] | objects [NAME] | help | quit\n" +
		"NAME is an object's name or the end of its path, e.g. \"Cell 3/Enemy\"; the second and later of same-named objects side by side are \"NAME 2\", \"NAME 3\"...\n" +
		"slide moves a slider's handle as a drag would, to VALUE from 0 (start) to 1 (end), e.g. slide \"Music Slider\" 0.3.";

	public static void Main()
	{
		Scene.Build();
		Engine.Frame();
		Console.WriteLine("Saves in " + Application.persistentDataPath + ". Type help for the commands.");
		seen = Texts(null);
		Print(seen, null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = Split(line);
			if (words.Length == 0) continue;
			if (words[0] == "quit" || Application.quitRequested) break;
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			PrintChanges();
			if (Application.quitRequested) break;
		}
	}

	// The texts on screen after the last action.
	static Dictionary<string, string> seen;

	static void PrintChanges()
	{
		Dictionary<string, string> now = Texts(null);
		Print(now, seen);
		seen = now;
	}

	static void Run(string[] words)
	{
		string name = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "click":
				Report(Find(name), go => Engine.Click(go));
				break;
			case "hold":
				float seconds = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0.5f;
				// What the held press shows (a tooltip) is printed before the release hides it.
				Report(Find(name), go => Engine.Hold(go, seconds, PrintChanges));
				break;
			case "hover":
				GameObject target = Find(name);
				if (target == null) Console.WriteLine("no such object: " + name);
				else Engine.Hover(target);
				break;
			case "unhover":
				Engine.Unhover();
				break;
			case "drag":
				Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
				Engine.Drag(from, from + new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)), 10);
				break;
			case "slide":
				GameObject bar = Find(name);
				UnityEngine.UI.Slider slider = bar == null ? null : bar.GetComponent<UnityEngine.UI.Slider>();
				if (slider == null)
				{
					Console.WriteLine("no such slider: " + name);
					break;
				}
				if (!bar.activeInHierarchy || !slider.enabled || !slider.interactable)
				{
					Console.WriteLine("nothing there answers a drag: " + PathOf(bar));
					break;
				}
				// VALUE is the handle's place along the track, 0 to 1. The stand-in's setter runs
				// onValueChanged when the value changes, as a drag does: the popup shows the value,
				// stores it on GameManager and sets the mixer.
				slider.value = (float)(slider.minValue + double.Parse(words[2], CultureInfo.InvariantCulture) * (slider.maxValue - slider.minValue));
				Engine.Frame();
				break;
			case "wait":
				Engine.Wait(float.Parse(name, CultureInfo.InvariantCulture));
				break;
			case "show":
				Print(Texts(name == null ? null : Find(name)), null);
				break;
			case "objects":
				Dictionary<GameObject, string> paths = Paths();
				foreach (GameObject go in Engine.Objects())
				{
					Collider2D collider = go.GetComponent<Collider2D>();
					UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
					bool clickable = (collider != null && collider.enabled) || (button != null && button.interactable);
					if (clickable && go.activeInHierarchy && (name == null || paths[go].Contains(name))) Console.WriteLine("  " + paths[go] + (Dark(go) ? " (dark)" : "") + (Revealed(go) ? " (revealed)" : ""));
				}
				break;
			case "help":
				Console.WriteLine(Help);
				break;
			default:
				Console.WriteLine("unknown command: " + words[0] + " (type help)");
				break;
		}
	}

	static void Report(GameObject go, Func<GameObject, bool> act)
	{
		if (go == null)
		{
			Console.WriteLine("no such object");
			return;
		}
		if (!act(go)) Console.WriteLine("nothing there answers a click: " + PathOf(go));
	}

	// A dimmed sprite right on the object or one of its children, as a dark cell's top: on a
	// screen it would look unlit.
	static bool Dark(GameObject go)
	{
		foreach (Transform child in go.transform)
		{
			SpriteRenderer sprite = child.GetComponent<SpriteRenderer>();
			if (child.gameObject.activeSelf && sprite != null && sprite.enabled && sprite.color.r < 0.5f) return true;
		}
		return false;
	}

	// A closed cell on which a reveal spell or the Rogue's skill has put its icon: on a screen the
	// icon would show through the top.
	static bool Revealed(GameObject go)
	{
		Cell cell = go.GetComponent<Cell>();
		return cell != null && !cell.isOpen && cell.spriteRendererRevealIcon.sprite != null;
	}

	// Every object's path, as Engine.PathOf gives it, except that the second and later of
	// same-named siblings get " 2", " 3"... after their name: the engine names every copy of a
	// card "Item Card(Clone)", and each card must be named, clicked and printed on its own.
	static Dictionary<GameObject, string> Paths()
	{
		Dictionary<GameObject, string> paths = new Dictionary<GameObject, string>();
		List<Transform> roots = new List<Transform>();
		foreach (GameObject go in Engine.Objects())
		{
			if (go.transform.parent == null) roots.Add(go.transform);
		}
		AddPaths(roots, null, paths);
		return paths;
	}

	static void AddPaths(IEnumerable siblings, string parentPath, Dictionary<GameObject, string> paths)
	{
		Dictionary<string, int> seenNames = new Dictionary<string, int>();
		foreach (Transform t in siblings)
		{
			string name = t.gameObject.name;
			seenNames.TryGetValue(name, out int before);
			seenNames[name] = before + 1;
			if (before > 0) name += " " + (before + 1);
			string path = parentPath == null ? name : parentPath + "/" + name;
			paths[t.gameObject] = path;
			AddPaths(t, path, paths);
		}
	}

	static string PathOf(GameObject go)
	{
		return Paths()[go];
	}

	// By path end: an active object first, else any.
	static GameObject Find(string name)
	{
		if (name == null) return null;
		GameObject inactive = null;
		Dictionary<GameObject, string> paths = Paths();
		foreach (GameObject go in Engine.Objects())
		{
			string path = paths[go];
			if (path == name || path.EndsWith("/" + name))
			{
				if (go.activeInHierarchy) return go;
				if (inactive == null) inactive = go;
			}
		}
		return inactive;
	}

	// The texts on screen: every enabled text on an active object, by its path.
	static Dictionary<string, string> Texts(GameObject under)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		Dictionary<GameObject, string> paths = Paths();
		foreach (GameObject go in Engine.Objects())
		{
			if (!go.activeInHierarchy || (under != null && !go.transform.IsChildOf(under.transform))) continue;
			// The cards of a closed cell lie under its top: not on screen yet.
			Cell cell = go.GetComponentInParent<Cell>();
			if (cell != null && !cell.isOpen) continue;
			TMP_Text text = go.GetComponent<TMP_Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) texts[paths[go]] = text.text;
		}
		return texts;
	}

	static void Print(Dictionary<string, string> now, Dictionary<string, string> before)
	{
		foreach (KeyValuePair<string, string> pair in now)
		{
			if (before != null && before.TryGetValue(pair.Key, out string old) && old == pair.Value) continue;
			// Rich-text tags are styling for a renderer; the terminal shows the words.
			Console.WriteLine(pair.Key + ": " + Regex.Replace(pair.Value, "<[^>]*>", "").Replace("\n", " / "));
		}
	}

	static string[] Split(string line)
	{
		List<string> words = new List<string>();
		string[] parts = line.Trim().Split('"');
		for (int i = 0; i < parts.Length; i++)
		{
			if (i % 2 == 1) words.Add(parts[i]);
			else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		return words.ToArray();
	}
}
