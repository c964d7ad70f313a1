using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public static class RDEditorUtils
	{
		public static int IndentationLevel;
		public static string Indentation => new string('\t', IndentationLevel);
		public static string OpenDictionary(string key = null, bool isLastValue = false) => (key == null ? "" : Indentation + "\"" + key + "\":" + Environment.NewLine) + Indentation + "{" + Environment.NewLine;
		public static string CloseDictionary(bool isLastValue) => Indentation + (isLastValue ? "}" : "},") + Environment.NewLine;
		public static string OpenArray(string key, bool isLastValue) => Indentation + "\"" + key + "\":" + Environment.NewLine + Indentation + "[" + Environment.NewLine;
		public static string CloseArray(bool isLastValue) => Indentation + (isLastValue ? "]" : "],") + Environment.NewLine;
		public static string EncodeKeyValue(string key, string encodedValue, bool isLastValue) => "\"" + key + "\": " + encodedValue + (isLastValue ? "" : ", ");
		public static string EncodeString(string key, string value, bool isLastValue) => EncodeKeyValue(key, EncodeValue(value ?? ""), isLastValue);
		public static string EncodeUnicodeString(string key, string value) => EncodeString(key, value, true);
		public static string EncodeInt(string key, int value, bool isLastValue) => EncodeKeyValue(key, EncodeValue(value), isLastValue);
		public static string EncodeFloat(string key, float value, bool isLastValue = true) => EncodeKeyValue(key, EncodeValue(value), isLastValue);

		public static string EncodeSoundArray(string key, SoundData[] sounds, bool classicSound = false)
		{
			return EncodeKeyValue(key, "[" + string.Join(", ", sounds.Select(s => "{" + s.Encode(classicSound) + ", " + EncodeString(s.keyGroupSubtype, s.groupSubtype.ToString(), false) + EncodeKeyValue(s.keyUsed, EncodeValue(s.used), true) + "}")) + "]", true);
		}

		public static string EscapeTextForJSON(string text)
		{
			var sb = new StringBuilder();
			foreach (char c in text ?? "")
			{
				sb.Append(c switch
				{
					'"' => "\\\"",
					'\\' => "\\\\",
					'\n' => "\\n",
					'\r' => "\\r",
					'\t' => "\\t",
					< ' ' => "\\u" + ((int)c).ToString("x4"),
					_ => c.ToString()
				});
			}
			return sb.ToString();
		}

		/// <summary>
		/// One value as level-file text: strings and enum names quoted, lowercase bools, invariant numbers, null, and
		/// arrays, pairs (Float2, Vector2, FloatExpression2) and sounds in brackets and braces.
		/// </summary>
		public static string EncodeValue(object value)
		{
			switch (value)
			{
				case null:
					return "null";
				case string s:
					return "\"" + EscapeTextForJSON(s) + "\"";
				case bool b:
					return b ? "true" : "false";
				case Enum e:
					return "\"" + e + "\"";
				case IFormattable n when value is int or float or double or long:
					return n.ToString(null, CultureInfo.InvariantCulture);
				case Float2 f:
					return "[" + (f.xUsed ? EncodeValue(f.x) : "null") + ", " + (f.yUsed ? EncodeValue(f.y) : "null") + "]";
				case Vector2 v:
					return "[" + EncodeValue(v.x) + ", " + EncodeValue(v.y) + "]";
				case ColorOrPalette c:
					return EncodeValue(c.ToString());
				case FloatExpression e:
					if (string.IsNullOrEmpty(e.exp))
						return "null";
					return float.TryParse(e.exp, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) && EncodeValue(number) == e.exp ? e.exp : EncodeValue(e.exp);
				case FloatExpression2 e2:
					return "[" + EncodeValue(e2.x) + ", " + EncodeValue(e2.y) + "]";
				case SoundDataStruct sound:
					return sound.Encode("", true).Substring("\"\": ".Length);
				case IEnumerable list:
					return "[" + string.Join(", ", list.Cast<object>().Select(EncodeValue)) + "]";
			}
			throw new NotSupportedException("No level-file encoding for " + value.GetType());
		}

		/// <summary>
		/// The reverse of EncodeValue, from what the JSON parser gives.
		/// </summary>
		public static object DecodeValue(Type type, object value, bool itsASong = false)
		{
			Type underlying = Nullable.GetUnderlyingType(type);
			if (value == null && (underlying != null || !type.IsValueType))
				return null;
			type = underlying ?? type;
			if (type == typeof(string))
				return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
			if (type == typeof(bool))
				return DecodeBool(value);
			if (type == typeof(int))
				return Convert.ToInt32(value, CultureInfo.InvariantCulture);
			if (type == typeof(float))
				return DecodeFloat(value);
			if (type.IsEnum)
				return value is string name ? Enum.Parse(type, name) : Enum.ToObject(type, Convert.ToInt32(value));
			if (type == typeof(ColorOrPalette))
				return ColorOrPalette.FromString((string)value);
			if (type == typeof(FloatExpression))
				return new FloatExpression { exp = Convert.ToString(value, CultureInfo.InvariantCulture) };
			if (type == typeof(SoundDataStruct))
				return SoundDataStruct.Decode((Dictionary<string, object>)value, itsASong);
			var items = (List<object>)value;
			if (type == typeof(Float2))
				return new Float2 { x = items[0] == null ? 0f : DecodeFloat(items[0]), y = items[1] == null ? 0f : DecodeFloat(items[1]), xUsed = items[0] != null, yUsed = items[1] != null };
			if (type == typeof(Vector2))
				return new Vector2(DecodeFloat(items[0]), DecodeFloat(items[1]));
			if (type == typeof(FloatExpression2))
				return new FloatExpression2 { x = (FloatExpression)DecodeValue(typeof(FloatExpression), items[0]), y = (FloatExpression)DecodeValue(typeof(FloatExpression), items[1]) };
			Type elementType = type.GetElementType();
			Array array = Array.CreateInstance(elementType, items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(DecodeValue(elementType, items[i], itsASong), i);
			return array;
		}

		public static bool DecodeBool(object value) => value is string s ? bool.Parse(s) : Convert.ToBoolean(value);
		public static float DecodeFloat(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);
		public static string DecodeString(string value) => Regex.Unescape(value);

		/// <summary>
		/// Checks a hex colour (six or eight digits, an optional leading #) and gives it without the #, with alpha
		/// ("ff" added to six digits) or without.
		/// </summary>
		public static string DecodeColor(string value, bool withAlpha)
		{
			string hex = value.TrimStart('#');
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _))
				throw new FormatException("Not a hex colour: " + value);
			return withAlpha ? (hex.Length == 6 ? hex + "ff" : hex) : hex.Substring(0, 6);
		}

		public static T DecodeEnum<T>(string value) where T : struct, Enum => Enum.Parse<T>(value);

		public static SoundData[] DecodeSoundArray(object value)
		{
			return ((List<object>)value).Select(o =>
			{
				var sound = new SoundData(usePriority: true);
				sound.Decode((Dictionary<string, object>)o);
				return sound;
			}).ToArray();
		}

		public static T[] GetAllValuesFromEnum<T>() where T : struct, Enum => Enum.GetValues<T>();
		/// <summary>
		/// Splits "(a, b(c, d), "e,f")" at its top-level commas, to the end when no bracket closes; null when the brackets hold nothing.
		/// </summary>
		public static string[] GetParameters(string methodArgs)
		{
			string inner = methodArgs.Trim();
			int end = inner.LastIndexOf(')');
			inner = end < 0 ? inner.Substring(1) : inner.Substring(1, end - 1);
			if (inner.Trim().Length == 0)
				return null;
			var args = new List<string>();
			int depth = 0, start = 0;
			bool quoted = false;
			for (int i = 0; i < inner.Length; i++)
			{
				char c = inner[i];
				if (c == '"')
					quoted = !quoted;
				else if (!quoted && c == '(')
					depth++;
				else if (!quoted && c == ')')
					depth--;
				else if (!quoted && depth == 0 && c == ',')
				{
					args.Add(inner.Substring(start, i - start));
					start = i + 1;
				}
			}
			args.Add(inner.Substring(start));
			return args.ToArray();
		}
		public static bool ControlIsPressed() => UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftControl) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightControl) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftCommand) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightCommand);
		/// <summary>
		/// Asks with the message; Save goes on to save the level as a file.
		/// </summary>
		public static void AskUserToSaveLevel(string message)
		{
			scnEditor editor = scnEditor.instance;
			editor.dialog.Show(message, new[] { RDString.Get("editor.dialog.save"), RDString.Get("editor.dialog.cancel") }, option => editor.dialog.Hide(() =>
			{
				if (option == 0)
				{
					editor.SaveFileAs();
				}
			}));
		}
		public static string GetCurrentLevelFolderPath() => System.IO.Path.GetDirectoryName(scnGame.currentLevelPath);
		/// <summary>
		/// The chosen audio file's name, copied into the level's folder when it is elsewhere; "" when cancelled.
		/// </summary>
		public static string ShowFileSelectorForAudio(string title, long maxFileSize = -1L, bool enforceSimfileWhitelist = true)
		{
			string folder = GetCurrentLevelFolderPath();
			string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel(title, folder, new[] { new SFB.ExtensionFilter("Audio", "ogg", "wav", "mp3", "aiff") }, false);
			if (paths.Length == 0 || string.IsNullOrEmpty(paths[0]))
			{
				return "";
			}
			string name = System.IO.Path.GetFileName(paths[0]);
			string inFolder = System.IO.Path.Combine(folder, name);
			if (System.IO.Path.GetFullPath(paths[0]) != System.IO.Path.GetFullPath(inFolder))
			{
				System.IO.File.Copy(paths[0], inFolder, true);
			}
			return name;
		}
		/// <summary>
		/// Loads an audio file of the level's folder into the level's prepared clips, null when it cannot be loaded; the
		/// last value yielded is the RDAudioLoadResult.
		/// </summary>
		public static IEnumerator AudioClipFromFilename(string filename, bool padSilence = false, bool enforceSimfileWhitelist = true, string subfolder = "")
		{
			string folder = GetCurrentLevelFolderPath();
			if (folder == null)
			{
				// A new level has no folder until its save path is set, so none of its files can be loaded yet.
				Debug.LogWarning($"Could not load the audio file {filename}: the level has no folder yet");
				if (LevelEvent_Base.level != null)
				{
					LevelEvent_Base.level.preparedAudioClips[filename] = null;
				}
				yield return new RDAudioLoadResult { type = RDAudioLoadType.New };
				yield break;
			}
			string path = System.IO.Path.Combine(folder, subfolder, filename);
			using UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequestMultimedia.GetAudioClip("file://" + path, AudioType.UNKNOWN);
			yield return request.SendWebRequest();
			AudioClip clip = request.result == UnityEngine.Networking.UnityWebRequest.Result.Success ? UnityEngine.Networking.DownloadHandlerAudioClip.GetContent(request) : null;
			if (clip == null)
			{
				Debug.LogWarning($"Could not load the audio file {path}: {request.error}");
			}
			if (LevelEvent_Base.level != null)
			{
				LevelEvent_Base.level.preparedAudioClips[filename] = clip;
			}
			yield return new RDAudioLoadResult { type = clip != null ? RDAudioLoadType.SuccessExternalClipLoaded : RDAudioLoadType.New };
		}

		/// <summary>
		/// SuccessExternalClipLoaded once the level holds the file's clip, or, when not only checking, once the level folder's
		/// file of that name is loaded now; New otherwise (not loaded yet when only checking, no such file, or not loadable).
		/// </summary>
		public static RDAudioLoadType FindClip(string filename, bool itsASong, bool justCheckingIfExists, string pathAndFilenameForWarningLogger)
		{
			if (LevelEvent_Base.level != null && LevelEvent_Base.level.preparedAudioClips.TryGetValue(filename, out AudioClip clip) && clip != null)
			{
				return RDAudioLoadType.SuccessExternalClipLoaded;
			}
			string folder = GetCurrentLevelFolderPath();
			if (justCheckingIfExists || folder == null || !System.IO.File.Exists(System.IO.Path.Combine(folder, filename)))
			{
				return RDAudioLoadType.New;
			}
			IEnumerator load = AudioClipFromFilename(filename);
			while (load.MoveNext())
			{
				if (load.Current is RDAudioLoadResult result)
				{
					return result.type;
				}
			}
			return RDAudioLoadType.New;
		}
		public static bool SoundTypeIsGroup(GameSoundType soundType) => RDEditorConstants.gameSoundGroups.ContainsKey(soundType);
		/// <summary>
		/// A PNG of the level's folder (or its subfolder), null when it is not there.
		/// </summary>
		public static Texture2D LoadLevelTexture(LevelSource source, string filename, string subfolder = "", bool fromCustomCharactersFolder = false, bool optional = false)
		{
			string path = LevelFilePath(filename, subfolder, fromCustomCharactersFolder);
			if (!System.IO.File.Exists(path))
			{
				return null;
			}
			var texture = new Texture2D(2, 2);
			texture.LoadImage(System.IO.File.ReadAllBytes(path));
			return texture;
		}
		public static string LoadLevelText(LevelSource source, string filename, string subfolder, bool fromCustomCharactersFolder)
		{
			string path = LevelFilePath(filename, subfolder, fromCustomCharactersFolder);
			return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : null;
		}
		static string LevelFilePath(string filename, string subfolder, bool fromCustomCharactersFolder) => System.IO.Path.Combine(fromCustomCharactersFolder ? LevelValidation.CustomCharactersPath : GetCurrentLevelFolderPath() ?? "", subfolder ?? "", filename);
		public static Texture2D GetCustomTextureWithName(string name) => LoadLevelTexture(LevelSource.ExternalPath, name);
		/// <summary>
		/// Brings a custom character's files (its json, png and the png's _outline, _glow and _freeze variants) into
		/// the level's folder, or a folder of its name there, and checks that it loads; showErrors tells a failure.
		/// </summary>
		public static bool InitializeCustomCharacterFromPath(string jsonPath, bool placeFilesInSubFolder, bool fromCustomCharactersFolder, bool showErrors)
		{
			string name = System.IO.Path.GetFileNameWithoutExtension(jsonPath ?? "");
			string source = System.IO.Path.GetDirectoryName(jsonPath ?? "");
			bool loaded = System.IO.File.Exists(jsonPath);
			if (loaded && !fromCustomCharactersFolder)
			{
				string target = placeFilesInSubFolder ? System.IO.Path.Combine(GetCurrentLevelFolderPath(), name) : GetCurrentLevelFolderPath();
				System.IO.Directory.CreateDirectory(target);
				foreach (string file in new[] { ".json", ".png", "_outline.png", "_glow.png", "_freeze.png" }.Select(suffix => System.IO.Path.Combine(source, name + suffix)).Where(System.IO.File.Exists))
				{
					string copy = System.IO.Path.Combine(target, System.IO.Path.GetFileName(file));
					if (System.IO.Path.GetFullPath(copy) != System.IO.Path.GetFullPath(file))
					{
						System.IO.File.Copy(file, copy, true);
					}
				}
			}
			loaded = loaded && LevelEvent_MakeRow.UpdateCustomCharacter(name, true, true, fromCustomCharactersFolder);
			if (!loaded && showErrors)
			{
				scnEditor.instance.dialog.Show(RDString.Get("editor.MakeRow.customCharacter.failedLoading") + " " + name, new[] { RDString.Get("editor.PublishLevel.dialogOK") }, _ => scnEditor.instance.dialog.Hide());
			}
			return loaded;
		}
		/// <summary>
		/// The clip names in the custom character's json, none when it has no json.
		/// </summary>
		public static List<string> AnimationClipNamesFromCustomCharacterName(string customCharacterName, string subfolder)
		{
			var data = new CustomAnimationData();
			data.LoadFromJson(LoadLevelText(LevelSource.ExternalPath, customCharacterName + ".json", subfolder, false) ?? "{}");
			return data.clips.Keys.ToList();
		}
		public static List<Character> GetAvailableDialogueCharacters() => RDEditorConstants.AvailableDialogueCharacters.Keys.ToList();
		/// <summary>
		/// One option a value, its "enum.Type.value" string where translationPrefix is set, else its name.
		/// </summary>
		public static void AddOptionsWithEnumArray<T>(Dropdown dropdown, IEnumerable<T> values, bool translationPrefix = false) => dropdown.AddOptions(values.Select(v => translationPrefix ? RDString.Get("enum." + typeof(T).Name + "." + v) : v.ToString()).ToList());
		public static void AddOptionsWithEnumValues<T>(Dropdown dropdown, bool translationPrefix = false) => AddOptionsWithEnumArray(dropdown, Enum.GetValues(typeof(T)).Cast<T>(), translationPrefix);
		public static void AddOptionsWithRowsList(Dropdown dropdown) => dropdown.AddOptions(scnEditor.instance.rowsData.Select((_, i) => (i + 1).ToString()).ToList());
		/// <summary>
		/// A value not in the array leaves the dropdown as it is.
		/// </summary>
		public static void SetValueForEnumArray<T>(Dropdown dropdown, T[] values, string value)
		{
			int index = Array.FindIndex(values, v => v.ToString() == value);
			if (index >= 0)
			{
				dropdown.value = index;
			}
		}
		public static string GetCurrentSound(Dropdown dropdown, SoundEffect[] sounds) => sounds[dropdown.value].ToString();
		/// <summary>
		/// A toggle group's toggles are its child toggles, each named after its value ("on" and "off" for a bool).
		/// </summary>
		static Toggle[] Toggles(ToggleGroup toggleGroup) => toggleGroup.GetComponentsInChildren<Toggle>(true);
		public static void SetValue(this ToggleGroup toggleGroup, string value) => SetIndex(toggleGroup, Array.FindIndex(Toggles(toggleGroup), t => t.name == value));
		public static void SetIndex(ToggleGroup toggleGroup, int index)
		{
			Toggle[] toggles = Toggles(toggleGroup);
			for (int i = 0; i < toggles.Length; i++)
			{
				toggles[i].isOn = i == index;
			}
		}
		public static string GetValueFromActiveToggle(ToggleGroup toggleGroup) => Toggles(toggleGroup).FirstOrDefault(t => t.isOn)?.name;
		public static int GetIndexFromActiveToggle(this ToggleGroup toggleGroup) => Array.FindIndex(Toggles(toggleGroup), t => t.isOn);
		public static bool GetBoolValueFromActiveToggle(ToggleGroup toggleGroup) => GetValueFromActiveToggle(toggleGroup) == "on";
		public static T GetEnumValueFromActiveToggle<T>(this ToggleGroup toggleGroup, T defaultValue) where T : struct, Enum => Enum.TryParse(GetValueFromActiveToggle(toggleGroup), out T value) ? value : defaultValue;
		public static void UpdateUIText(Text text, string value, bool updateLayout = true)
		{
			text.text = value;
			text.font = RDString.GetAppropiateFontForString(value);
		}
	}
}
