using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.SimpleLocalization;
using Xunit;

// LocalizationManager reads the sheets that ship in Resources/; these tests add their own sheets
// there for a while, and check the shipped ones.
public class LocalizationTests : IDisposable
{
	static readonly string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
	readonly string folder = "Localization-test-" + Guid.NewGuid().ToString("N");

	public LocalizationTests()
	{
		Directory.CreateDirectory(Path.Combine(resources, folder));
		Write("A.csv", "Key,English,Russian\r\ngreeting,\"Hello, {0}!\",\"Привет, {0}!\"\r\nquoted,\"Say \"\"yes\"\"\",Скажите «да»\r\n");
		Write("B.csv", "Key,English,Russian\nfarewell,Bye,Пока\n\n");
		LocalizationManager.Read(folder);
	}

	void Write(string name, string text)
	{
		File.WriteAllText(Path.Combine(resources, folder, name), text);
	}

	public void Dispose()
	{
		Directory.Delete(Path.Combine(resources, folder), true);
	}

	[Fact]
	public void SheetsAreReadWithQuotedFieldsAndPlaceholdersFilled()
	{
		LocalizationManager.Language = "Russian";
		Assert.Equal("Привет, Ann!", LocalizationManager.Localize("greeting", "Ann"));
		Assert.Equal("Пока", LocalizationManager.Localize("farewell"));

		LocalizationManager.Language = "English";
		Assert.Equal("Say \"yes\"", LocalizationManager.Localize("quoted"));
		Assert.Equal("missing_key", LocalizationManager.Localize("missing_key"));
	}

	[Fact]
	public void BeforeAChoiceTheFirstLanguageIsUsedAndAChoiceIsAnnounced()
	{
		LocalizationManager.Language = null;
		Assert.Equal("Bye", LocalizationManager.Localize("farewell"));

		int announced = 0;
		Action count = () => announced++;
		LocalizationManager.LocalizationChanged += count;
		LocalizationManager.Language = "Russian";
		LocalizationManager.LocalizationChanged -= count;

		Assert.Equal(1, announced);
		Assert.Equal("Пока", LocalizationManager.Localize("farewell"));
	}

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
		return string.Join(",", Regex.Matches(text, @"\{\d+\}").Select(m => m.Value).Distinct().OrderBy(v => v));
	}
}
