/*
 * Checks the shipped localization sheets. Every file under Resources/Localization must start with
 * the Key,English,Russian header and split into three fields, ignoring commas inside quotes. Each
 * key may appear only once across all sheets. The collected keys are then looked up through
 * LocalizationManager in both languages: each pair must be non-empty and use the same set of
 * numbered placeholders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.SimpleLocalization;
using Xunit;

// The localization table that ships in Resources/.
public class LocalizationTests
{
	static readonly string resources = Path.Combine(AppContext.BaseDirectory, "Resources");

	// A comma left unquoted shifts the Russian column; a placeholder missing from one language
	// drops a value, an extra one throws when the text is shown.
	[Fact]
	public void ShippedSheetsHoldEachKeyOnceInBothLanguagesWithTheSamePlaceholders()
	{
		List<string> keys = new List<string>();
		foreach (string sheet in Directory.GetFiles(Path.Combine(resources, "Localization")))
		{
			string[] lines = File.ReadAllText(sheet).Replace("\r", "").Split('\n');
			Assert.Equal("Key,English,Russian", lines[0]);
			foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
			{
				Assert.True(FieldCount(line) == 3, Path.GetFileName(sheet) + ": " + line);
				string key = line.Substring(0, line.IndexOf(','));
				Assert.DoesNotContain(key, keys);
				keys.Add(key);
			}
		}
		LocalizationManager.Read("Localization");
		LocalizationManager.Language = "English";
		List<string> english = keys.Select(k => LocalizationManager.Localize(k)).ToList();
		LocalizationManager.Language = "Russian";
		for (int i = 0; i < keys.Count; i++)
		{
			string russian = LocalizationManager.Localize(keys[i]);
			Assert.False(english[i].Length == 0 || russian.Length == 0, keys[i]);
			Assert.True(Placeholders(english[i]) == Placeholders(russian), keys[i]);
		}
	}

	/// <summary>
	/// Counts fields by flipping a quoted flag at each double quote, so a,"b,c",d gives 3. A
	/// doubled quote inside a field flips the flag twice and cancels out.
	/// </summary>
	static int FieldCount(string line)
	{
		int count = 1;
		bool quoted = false;
		foreach (char c in line)
		{
			if (c == '"') quoted = !quoted;
			else if (c == ',' && !quoted) count++;
		}
		return count;
	}

	static string Placeholders(string text)
	{
		// Placeholders are made distinct and sorted, so order and repeats don't matter: "{1} and
		// {0}, {0}" gives "{0},{1}".
		return string.Join(",", Regex.Matches(text, @"\{\d+\}").Select(m => m.Value).Distinct().OrderBy(v => v));
	}
}
