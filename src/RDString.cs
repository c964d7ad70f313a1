using System;
using UnityEngine;

public static class RDString
{
	public static SystemLanguage language = SystemLanguage.English;

	public static SystemLanguage voiceLanguage = SystemLanguage.English;

	public static SystemLanguage[] AvailableLanguages;

	public static bool samuraiMode;

	public static FontPack currentFontPack;

	public static Font currentLanguageFont;

	public static bool isCJK => language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified
		|| language == SystemLanguage.ChineseTraditional || language == SystemLanguage.Japanese || language == SystemLanguage.Korean;

	public static void Setup()
	{
		throw new NotImplementedException("gap");
	}

	public static void ChangeLanguage(SystemLanguage newLanguage, bool reload)
	{
		throw new NotImplementedException("gap");
	}

	public static void UpdateFontPack()
	{
		throw new NotImplementedException("gap");
	}

	public static string Get(string key)
	{
		throw new NotImplementedException("gap");
	}

	public static string GetWithCheck(string key, out bool exists)
	{
		throw new NotImplementedException("gap");
	}

	public static string GetJoined(params string[] keys)
	{
		throw new NotImplementedException("gap");
	}

	public static string GetEnumValue<T>(T value)
	{
		return Get("enum." + typeof(T).Name + "." + value);
	}

	public static Font GetAppropiateFontForString(string text)
	{
		throw new NotImplementedException("gap");
	}

	public static Font GetAppropiateFlashFontForString(string text)
	{
		throw new NotImplementedException("gap");
	}

	public static FontPack GetAppropiateFontPackForString(string text)
	{
		throw new NotImplementedException("gap");
	}
}
