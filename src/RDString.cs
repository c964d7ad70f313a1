/*
 * Keeps the game's localized strings and font choice in static state. Setup reads the saved
 * language and loads its JSON table from Resources under Strings, falling back to English. It then
 * lists every language that has a table and picks a font pack. ChangeLanguage does the same for a
 * new language, saves it, and can reload the scene. Get looks up a key and returns the key itself
 * when the key is absent, so lookups made before Setup simply echo their keys.
 */
using System;
using System.Collections.Generic;
using GDMiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class RDString
{
	public static SystemLanguage language = SystemLanguage.English;

	public static SystemLanguage voiceLanguage = SystemLanguage.English;

	public static SystemLanguage[] AvailableLanguages;

	public static bool samuraiMode;

	public static FontPack currentFontPack;

	public static Font currentLanguageFont;

	static Dictionary<string, object> strings = new Dictionary<string, object>();

	/// <summary>
	/// Japanese and Korean count as CJK too, so UpdateFontPack gives them the chineseTradFontPack.
	/// </summary>
	public static bool isCJK => language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified
		|| language == SystemLanguage.ChineseTraditional || language == SystemLanguage.Japanese || language == SystemLanguage.Korean;

	public static void Setup()
	{
		language = Persistence.GetLanguage();
		strings = LoadStrings(language) ?? LoadStrings(SystemLanguage.English);
		// Each language's enum name forms a resource path, and a language with no table asset is
		// left out.
		AvailableLanguages = Array.FindAll((SystemLanguage[])Enum.GetValues(typeof(SystemLanguage)), l => Resources.Load<TextAsset>("Strings/" + l) != null);
		UpdateFontPack();
	}

	static Dictionary<string, object> LoadStrings(SystemLanguage language)
	{
		// A result that is not a dictionary becomes null through the as cast, and Setup and
		// ChangeLanguage then load English instead.
		return Json.Deserialize(Resources.Load<TextAsset>("Strings/" + language)?.text) as Dictionary<string, object>;
	}

	public static void ChangeLanguage(SystemLanguage newLanguage, bool reload)
	{
		language = newLanguage;
		// The choice is saved before the optional reload.
		Persistence.generalPrefs.Set("language", newLanguage);
		strings = LoadStrings(language) ?? LoadStrings(SystemLanguage.English);
		UpdateFontPack();
		if (reload)
		{
			// Reloads the active scene by name, so objects in the scene are created again after
			// the language change.
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}

	public static void UpdateFontPack()
	{
		// Chooses by the UI language, unlike the per-string methods below, which look at the text
		// itself.
		currentFontPack = isCJK ? RDConstants.data.chineseTradFontPack : RDConstants.data.latinFontPack;
		currentLanguageFont = currentFontPack.font;
	}

	public static string Get(string key)
	{
		return GetWithCheck(key, out _);
	}

	public static string GetWithCheck(string key, out bool exists)
	{
		exists = strings.TryGetValue(key, out object text);
		// Stored values must be strings, since the cast throws otherwise. A missing key such as
		// "Play" comes back as "Play".
		return exists ? (string)text : key;
	}

	public static string GetJoined(params string[] keys)
	{
		// Each key is translated on its own and the results are joined with single spaces.
		return string.Join(" ", Array.ConvertAll(keys, Get));
	}

	public static string GetEnumValue<T>(T value)
	{
		// Builds keys such as "enum.RowType.Classic" for RowType.Classic.
		return Get("enum." + typeof(T).Name + "." + value);
	}

	public static Font GetAppropiateFontForString(string text)
	{
		return GetAppropiateFontPackForString(text).font;
	}

	public static Font GetAppropiateFlashFontForString(string text)
	{
		return GetAppropiateFontPackForString(text).flashFont.font;
	}

	/// <summary>
	/// Text with CJK characters takes the Chinese pack; any other text takes the Latin pack.
	/// </summary>
	public static FontPack GetAppropiateFontPackForString(string text)
	{
		// The first character inside one of these ranges decides at once, so a single such
		// character in otherwise Latin text picks the Chinese pack.
		foreach (char c in text)
		{
			if (c >= '\u2E80' && c <= '\u9FFF' || c >= '\uAC00' && c <= '\uD7AF' || c >= '\uFF00' && c <= '\uFFEF')
			{
				return RDConstants.data.chineseTradFontPack;
			}
		}
		return RDConstants.data.latinFontPack;
	}
}
