// Stands in for the NGUI plug-in: Localization (keyed texts) and UILocalize (a label that shows one).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Keyed texts read from the "Localization" text asset of Resources: a CSV whose first row is
/// "KEY" followed by the language names, and each further row a key followed by its texts.
/// The language is the one PlayerPrefs "Language" names, else the first column.
/// </summary>
static public class Localization
{
	static Dictionary<string, string> mTexts;

	static Dictionary<string, string> texts
	{
		get
		{
			if (mTexts == null) Load();
			return mTexts;
		}
	}

	static void Load()
	{
		mTexts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		List<List<string>> rows = ReadCSV(asset.text);
		if (rows.Count == 0) return;
		List<string> header = rows[0];
		int column = 1;
		string language = PlayerPrefs.GetString("Language", string.Empty);
		for (int i = 1; i < header.Count; ++i) if (header[i] == language) column = i;
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			mTexts[row[0]] = column < row.Count ? row[column].Replace("\\n", "\n") : string.Empty;
		}
	}

	static List<List<string>> ReadCSV(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); ++i; }
				else if (c == '"') quoted = false;
				else cell.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(cell.ToString()); cell.Length = 0;
				rows.Add(row); row = new List<string>();
			}
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
		return rows;
	}

	/// <summary>The text of the key, or the key itself when it has none.</summary>
	static public string Get(string key)
	{
		string val;
		if (key != null && texts.TryGetValue(key, out val)) return val;
		return key;
	}

	static public string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	static public bool Exists(string key)
	{
		return key != null && texts.ContainsKey(key);
	}
}

/// <summary>Shows the text of its key on the UILabel of its object when enabled or when the key changes.</summary>
public class UILocalize : MonoBehaviour
{
	[SerializeField] string mKey;

	public string key
	{
		get { return mKey; }
		set
		{
			mKey = value;
			if (enabled) OnLocalize();
		}
	}

	protected virtual void OnEnable()
	{
		OnLocalize();
	}

	void OnLocalize()
	{
		if (string.IsNullOrEmpty(mKey)) return;
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = Localization.Get(mKey);
	}
}
