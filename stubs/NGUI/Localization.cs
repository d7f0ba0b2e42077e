// Stand-in for the UI toolkit's Localization (toolkit not shipped): texts from the CSV resource "Localization" (first row KEY,English,Russian).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	private static string mLanguage;
	private static Dictionary<string, string> mTexts;

	public static string language
	{
		get { return mLanguage ?? "English"; }
		set
		{
			mLanguage = value;
			mTexts = Load(value);
		}
	}

	// The key itself when the table has no text for it.
	public static string Get(string key)
	{
		if (mTexts == null) mTexts = Load(language);
		string text;
		if (key != null && mTexts.TryGetValue(key, out text) && text.Length > 0) return text;
		return key;
	}

	private static Dictionary<string, string> Load(string lang)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return texts;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return texts;
		int column = rows[0].IndexOf(lang);
		if (column < 1) return texts;
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			if (row.Count > column && row[0].Length > 0) texts[row[0]] = row[column];
		}
		return texts;
	}

	// Fields may be quoted; a quoted field may hold commas, line breaks and "" for a quote.
	private static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		int i = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
		for (; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString());
				field.Clear();
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
