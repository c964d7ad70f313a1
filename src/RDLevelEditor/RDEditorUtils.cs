using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public static class RDEditorUtils
	{
		public static int IndentationLevel;
		public static string Indentation => throw new NotImplementedException("gap");
		public static string OpenDictionary(string key = null, bool isLastValue = false) => throw new NotImplementedException("gap");
		public static string CloseDictionary(bool isLastValue) => throw new NotImplementedException("gap");
		public static string OpenArray(string key, bool isLastValue) => throw new NotImplementedException("gap");
		public static string CloseArray(bool isLastValue) => throw new NotImplementedException("gap");
		public static string EncodeKeyValue(string key, string encodedValue, bool isLastValue) => throw new NotImplementedException("gap");
		public static string EncodeString(string key, string value, bool isLastValue) => throw new NotImplementedException("gap");
		public static string EncodeUnicodeString(string key, string value) => throw new NotImplementedException("gap");
		public static string EncodeInt(string key, int value, bool isLastValue) => throw new NotImplementedException("gap");
		public static string EncodeFloat(string key, float value, bool isLastValue = false) => throw new NotImplementedException("gap");
		public static string EncodeSoundArray(string key, SoundData[] sounds, bool classicSound = false) => throw new NotImplementedException("gap");
		public static string EscapeTextForJSON(string text) => throw new NotImplementedException("gap");
		public static bool DecodeBool(object value) => throw new NotImplementedException("gap");
		public static float DecodeFloat(object value) => throw new NotImplementedException("gap");
		public static string DecodeString(string value) => throw new NotImplementedException("gap");
		public static string DecodeColor(string value, bool withAlpha) => throw new NotImplementedException("gap");
		public static T DecodeEnum<T>(string value) where T : struct, Enum => throw new NotImplementedException("gap");
		public static SoundData[] DecodeSoundArray(object value) => throw new NotImplementedException("gap");
		public static T[] GetAllValuesFromEnum<T>() where T : struct, Enum => throw new NotImplementedException("gap");
		public static string[] GetParameters(string methodArgs) => throw new NotImplementedException("gap");
		public static bool ControlIsPressed() => throw new NotImplementedException("gap");
		public static void AskUserToSaveLevel(string message) => throw new NotImplementedException("gap");
		public static string GetCurrentLevelFolderPath() => throw new NotImplementedException("gap");
		public static string ShowFileSelectorForAudio(string title, long maxFileSize = -1L, bool enforceSimfileWhitelist = true) => throw new NotImplementedException("gap");
		public static IEnumerator AudioClipFromFilename(string filename, bool padSilence = false, bool enforceSimfileWhitelist = true, string subfolder = "") => throw new NotImplementedException("gap");
		public static RDAudioLoadType FindClip(string filename, bool itsASong, bool justCheckingIfExists, string pathAndFilenameForWarningLogger) => throw new NotImplementedException("gap");
		public static bool SoundTypeIsGroup(GameSoundType soundType) => throw new NotImplementedException("gap");
		public static Texture2D LoadLevelTexture(LevelSource source, string filename, string subfolder = "", bool fromCustomCharactersFolder = false, bool optional = false) => throw new NotImplementedException("gap");
		public static string LoadLevelText(LevelSource source, string filename, string subfolder, bool fromCustomCharactersFolder) => throw new NotImplementedException("gap");
		public static Texture2D GetCustomTextureWithName(string name) => throw new NotImplementedException("gap");
		public static bool InitializeCustomCharacterFromPath(string jsonPath, bool placeFilesInSubFolder, bool fromCustomCharactersFolder, bool showErrors) => throw new NotImplementedException("gap");
		public static List<string> AnimationClipNamesFromCustomCharacterName(string customCharacterName, string subfolder) => throw new NotImplementedException("gap");
		public static List<Character> GetAvailableDialogueCharacters() => throw new NotImplementedException("gap");
		public static void AddOptionsWithEnumArray<T>(Dropdown dropdown, IEnumerable<T> values, bool translationPrefix = false) => throw new NotImplementedException("gap");
		public static void AddOptionsWithEnumValues<T>(Dropdown dropdown, bool translationPrefix = false) => throw new NotImplementedException("gap");
		public static void AddOptionsWithRowsList(Dropdown dropdown) => throw new NotImplementedException("gap");
		public static void SetValueForEnumArray<T>(Dropdown dropdown, T[] values, string value) => throw new NotImplementedException("gap");
		public static string GetCurrentSound(Dropdown dropdown, SoundEffect[] sounds) => throw new NotImplementedException("gap");
		public static void SetValue(this ToggleGroup toggleGroup, string value) => throw new NotImplementedException("gap");
		public static void SetIndex(ToggleGroup toggleGroup, int index) => throw new NotImplementedException("gap");
		public static string GetValueFromActiveToggle(ToggleGroup toggleGroup) => throw new NotImplementedException("gap");
		public static int GetIndexFromActiveToggle(this ToggleGroup toggleGroup) => throw new NotImplementedException("gap");
		public static bool GetBoolValueFromActiveToggle(ToggleGroup toggleGroup) => throw new NotImplementedException("gap");
		public static T GetEnumValueFromActiveToggle<T>(this ToggleGroup toggleGroup, T defaultValue) where T : struct, Enum => throw new NotImplementedException("gap");
		public static void UpdateUIText(Text text, string value, bool updateLayout = true) => throw new NotImplementedException("gap");
	}
}
