using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized texts. Each language is a TextAsset at Resources/Localization/&lt;code&gt; (codes from
/// Constants.LANGUAGE_CODES) holding "KEY=text" lines; "\n" in a text is a line break. A key
/// missing from the selected language falls back to English, then to the key itself.
/// </summary>
public static class TextLocalization
{
	static Dictionary<string, Dictionary<string, string>> s_languages;
	static Dictionary<string, string> s_current;

	/// <summary>Loads every language file, so that a language can be selected later.</summary>
	public static void Init()
	{
		s_languages = new Dictionary<string, Dictionary<string, string>>();
		foreach (string l_code in Constants.LANGUAGE_CODES)
		{
			Dictionary<string, string> l_texts = new Dictionary<string, string>();
			TextAsset l_asset = Resources.Load("Localization/" + l_code) as TextAsset;
			if (l_asset != null)
			{
				foreach (string l_line in l_asset.text.Split('\n'))
				{
					int l_eq = l_line.IndexOf('=');
					if (l_eq > 0 && !l_line.StartsWith("#"))
						l_texts[l_line.Substring(0, l_eq).Trim()] = l_line.Substring(l_eq + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
			else
			{
				Debug.LogError("Localization file missing: " + l_code);
			}
			s_languages[l_code] = l_texts;
		}
		s_current = s_languages[Constants.LANGUAGE_CODES[0]];
	}

	public static void SelectLanguage(string p_code)
	{
		if (s_languages == null)
			Init();
		Dictionary<string, string> l_texts;
		if (s_languages.TryGetValue(p_code, out l_texts))
			s_current = l_texts;
		else
			Debug.LogError("Unknown language: " + p_code);
	}

	public static string Get(string p_key)
	{
		if (s_languages == null)
			Init();
		if (string.IsNullOrEmpty(p_key))
			return p_key;
		string l_text;
		if (s_current.TryGetValue(p_key, out l_text) || s_languages[Constants.LANGUAGE_CODES[0]].TryGetValue(p_key, out l_text))
			return l_text;
		return p_key;
	}
}
