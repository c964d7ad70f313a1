/*
 * Describes a row to create: its type, player, character, CPU marker, pulse sound, length and
 * visibility flags. Prepare loads a custom character's data and audio and the pulse sound, then
 * builds the row in the game. Run later presents it and hides it if asked. Encode and Decode store
 * a custom character in the character field as "custom:<name>", and Encode appends the pulse
 * sound's own fields. Static helpers load a custom character's textures, JSON and audio from the
 * level folder, after checking that the name is a plain file name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.Networking;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnPrebar, -10, RoomsUsage.OneRoom, false, false, false, false, 0, false)]
	public class LevelEvent_MakeRow : LevelEvent_Base
	{
		public SoundData pulseSound;

		/// <summary>
		/// Not written as a property. Decode sets it from whether a rowToMimic key is present.
		/// </summary>
		public bool mimicsRow;

		public string customCharacterName;

		/// <summary>
		/// Set when a custom character fails to load. The inspector then shows an error.
		/// </summary>
		public bool failedLoadingCustomCharacter;

		[JsonProperty("", "", null, "", false, true, null)]
		public RowType rowType { get; set; }

		[JsonProperty("", "", null, "", false, true, null)]
		public RDPlayer player { get; set; }

		[JsonProperty("", "", null, "", false, true, null)]
		public Character character { get; set; }

		[JsonProperty("", "", null, "", false, true, "EnableHideAtStartIf")]
		public bool hideAtStart { get; set; }

		[JsonProperty("", "", null, "", false, true, "EnableMimicsRowIf")]
		public int rowToMimic { get; set; }

		[JsonProperty("", "", null, "", false, true, "EnableMuteBeatsIf")]
		public bool muteBeats { get; set; }

		[JsonProperty("", "", null, "", false, true, "EnableMutedIn1PIf")]
		public bool muteIn1P { get; set; }

		/// <summary>
		/// Muted if beats are muted, or if muteIn1P is set outside two-player mode. For example,
		/// muteIn1P in two-player mode gives false.
		/// </summary>
		public bool muted
		{
			get
			{
				return muteBeats || (muteIn1P && !GC.twoPlayerMode);
			}
		}

		[JsonProperty("", "", null, "", false, true, "EnableCpuMarkerIf")]
		public Character cpuMarker { get; set; } = Character.Otto;

		/// <summary>
		/// Defaults to 7. Null is also treated as 7 wherever the length is used.
		/// </summary>
		[JsonProperty("", "", null, "", false, true, "EnableLengthIf")]
		[IntInfo(1, 7)]
		[Off]
		public int? length { get; set; } = 7;

		/// <summary>
		/// Each Enable...If method returns true when its property holds a non-default value: a
		/// marker other than Otto, a set flag, mimicsRow, or a length from 1 to 6.
		/// </summary>
		public bool EnableCpuMarkerIf()
		{
			return cpuMarker != Character.Otto;
		}

		public bool EnableHideAtStartIf()
		{
			return hideAtStart;
		}

		public bool EnableMimicsRowIf()
		{
			return mimicsRow;
		}

		public bool EnableMuteBeatsIf()
		{
			return muteBeats;
		}

		public bool EnableMutedIn1PIf()
		{
			return muteIn1P;
		}

		public bool EnableLengthIf()
		{
			return length < 7 && length > 0;
		}

		/// <summary>
		/// A custom character is loaded twice: into the game data, then into the editor's row
		/// header. Its audio is prepared only if loading succeeded. Missing pulse data is replaced
		/// by the Shaker default. The row is created only after the sound is prepared.
		/// </summary>
		public override IEnumerator Prepare()
		{
			if (character == Character.Custom)
			{
				UpdateCustomCharacter(false, false);
				UpdateCustomCharacter(false, true);
				if (!failedLoadingCustomCharacter)
				{
					yield return PrepareCustomCharacter(customCharacterName);
				}
			}
			if (pulseSound == null)
			{
				Debug.Log("error: missing pulse data");
				pulseSound = new SoundData(false, "Shaker", "pulseSound", "pulseSoundVolume", "pulseSoundPitch", "pulseSoundPan", "pulseSoundOffset", "groupSubtype", "used");
			}
			yield return pulseSound.Prepare();
			prepared = true;
			CreateRow();
			yield break;
		}

		private void CreateRow()
		{
			// Rows 0 to 7 are skipped when the level settings create rows manually.
			if (row < 8 && RDLevelData.current.settings.createRowsManually)
			{
				return;
			}
			// The first player value is CPU or P1. The second becomes P2 for a CPU row when
			// cpuIsP2On2P is set in two-player mode; otherwise it is the event's own player.
			RDPlayer player = (this.player == RDPlayer.CPU) ? RDPlayer.CPU : RDPlayer.P1;
			// True when the scrub target bar is at or before the current bar.
			bool start = game.barToScrubTo <= conductor.barNumber;
			RDPlayer player2 = this.player;
			if (this.player == RDPlayer.CPU && level.cpuIsP2On2P && GC.twoPlayerMode)
			{
				player2 = RDPlayer.P2;
			}
			game.rows[row].cpuCharacter = cpuMarker;
			game.MakeRow(rowType, row, 1f, character, player, player2, mimicsRow ? rowToMimic : -1, mimicsRow, room, start, null, customCharacterName, false);
			// Boy in a plain LevelBase uses the happySimple animation.
			if (game.currentLevel.GetType() == typeof(LevelBase) && character == Character.Boy)
			{
				game.rows[row].ent.character.happyAnimName = "happySimple";
			}
			string pulseFilename = "";
			// The filename becomes the conductor's filename, unless it is "None" on a non-external
			// clip, in which case it is empty.
			if (pulseSound.externalClip || pulseSound.filename != "None")
			{
				pulseFilename = pulseSound.conductorFilename;
			}
			// Pitch is pinned by setting min and max equal. This changes the event's own sound
			// data before it is handed to the row.
			pulseSound.minPitch = (pulseSound.maxPitch = pulseSound.pitch);
			pulseSound.filename = pulseFilename;
			game.rows[row].SetPulseSounds(pulseSound);
			game.rows[row].ent.SetRowLength(length ?? 7, 0f);
		}

		public override void Init()
		{
			base.Init();
			// Every row starts with a Shaker pulse sound and does not use the Y position.
			pulseSound = new SoundData(false, "Shaker", "pulseSound", "pulseSoundVolume", "pulseSoundPitch", "pulseSoundPan", "pulseSoundOffset", "groupSubtype", "used");
			usesY = false;
		}

		public override string Encode()
		{
			if (RDLevelData.encodingLevelEvents)
			{
				return null;
			}
			RDEditorUtils.IndentationLevel = 0;
			string encoded = base.Encode();
			if (character == Character.Custom)
			{
				// A custom character is written as "custom:<name>", for example "custom:Bob".
				encoded = encoded.Replace(character.ToString(), "custom:" + customCharacterName);
			}
			encoded = encoded + ", " + pulseSound.Encode(true);
			return encoded;
		}

		public override void Decode(Dictionary<string, object> dict)
		{
			// "custom:Bob" becomes character Custom and name "Bob". This happens before
			// base.Decode parses the enum. In editor mode the character is checked for JSON errors
			// only, then loaded into the row header.
			string characterValue = dict["character"] as string;
			if (characterValue.StartsWith("custom:"))
			{
				dict["character"] = Character.Custom.ToString();
				customCharacterName = characterValue.Replace("custom:", "");
				if (editorMode)
				{
					UpdateCustomCharacter(true, false);
					UpdateCustomCharacter(false, true);
				}
			}
			base.Decode(dict);
			pulseSound.Decode(dict);
			mimicsRow = dict.ContainsKey("rowToMimic");
		}

		/// <summary>
		/// Loads the audio clips &lt;name&gt; and &lt;name&gt;_&lt;animation&gt; for each animation
		/// name. A .wav is preferred over a .ogg, and a clip loads only when FindClip reports it as
		/// New. A subfolder named after the character is used if it exists.
		/// </summary>
		public static IEnumerator PrepareCustomCharacter(string customCharacterName)
		{
			if (!IsPlainFileName(customCharacterName))
			{
				yield break;
			}
			string currentLevelFolderPath = RDEditorUtils.GetCurrentLevelFolderPath();
			string path = currentLevelFolderPath + Path.DirectorySeparatorChar + customCharacterName;
			string folderName = (RDDirectory.Exists(path) ? customCharacterName : "");
			List<string> animationNames = RDEditorUtils.AnimationClipNamesFromCustomCharacterName(customCharacterName, folderName);
			List<string> clipNames = new List<string> { customCharacterName };
			foreach (string animationName in animationNames)
			{
				clipNames.Add(customCharacterName + "_" + animationName);
			}
			foreach (string clipName in clipNames)
			{
				string wavName = clipName + ".wav";
				string oggName = clipName + ".ogg";
				if (RDEditorUtils.FindClip(wavName, false, true, folderName) == RDAudioLoadType.New)
				{
					yield return RDEditorUtils.AudioClipFromFilename(wavName, false, true, folderName);
				}
				else if (RDEditorUtils.FindClip(oggName, false, true, folderName) == RDAudioLoadType.New)
				{
					yield return RDEditorUtils.AudioClipFromFilename(oggName, false, true, folderName);
				}
			}
			yield break;
		}

		/// <summary>
		/// On failure, the character falls back to Samurai and the failure flag is set. A header
		/// update with no editor present does nothing.
		/// </summary>
		public void UpdateCustomCharacter(bool justReturnErrors, bool editorRowHeader = false)
		{
			if (editorRowHeader && editor == null)
			{
				return;
			}
			if (!UpdateCustomCharacter(customCharacterName, justReturnErrors, editorRowHeader, false))
			{
				character = Character.Samurai;
				failedLoadingCustomCharacter = true;
			}
		}

		/// <summary>
		/// Rejects empty names, "." and "..", invalid file-name characters, and either slash, so
		/// the name cannot point outside its folder.
		/// </summary>
		private static bool IsPlainFileName(string name)
		{
			return !string.IsNullOrEmpty(name)
				&& name != "."
				&& name != ".."
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
				&& name.IndexOf('/') < 0
				&& name.IndexOf('\\') < 0;
		}

		/// <summary>
		/// Needs both &lt;name&gt;.png and &lt;name&gt;.json. The outline, glow and freeze textures
		/// are loaded but not checked. justReturnErrors only parses the JSON; otherwise the
		/// character loads into the editor's or the current level's customCharacterData. Returns
		/// true only when there are no JSON errors.
		/// </summary>
		public static bool UpdateCustomCharacter(string customCharacterName, bool justReturnErrors, bool useEditorData = false, bool fromCustomCharactersFolder = false)
		{
			if (!IsPlainFileName(customCharacterName))
			{
				RDBaseDllDummy.printes($"Custom character name {customCharacterName} is not a valid file name");
				return false;
			}
			string currentLevelFolderPath = RDEditorUtils.GetCurrentLevelFolderPath();
			string characterFolderPath = currentLevelFolderPath + Path.DirectorySeparatorChar + customCharacterName;
			string folderName = ((fromCustomCharactersFolder || RDDirectory.Exists(characterFolderPath)) ? customCharacterName : "");
			Texture2D texture2D = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, customCharacterName + ".png", folderName, fromCustomCharactersFolder, false);
			string jsonText = RDEditorUtils.LoadLevelText(scnGame.levelToLoadSource, customCharacterName + ".json", folderName, fromCustomCharactersFolder);
			if (texture2D == null || string.IsNullOrEmpty(jsonText))
			{
				RDBaseDllDummy.printes($"Custom character {customCharacterName} has files missing: png exists = {texture2D != null}, json exists = {!string.IsNullOrEmpty(jsonText)}");
				return false;
			}
			Texture2D outlineTex = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, customCharacterName + "_outline.png", folderName, fromCustomCharactersFolder, true);
			Texture2D glowTex = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, customCharacterName + "_glow.png", folderName, fromCustomCharactersFolder, true);
			Texture2D hurtTex = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, customCharacterName + "_freeze.png", folderName, fromCustomCharactersFolder, true);
			texture2D.filterMode = FilterMode.Point;
			texture2D.wrapMode = TextureWrapMode.Clamp;
			List<CustomAnimationData.JsonError> jsonErrors = null;
			if (justReturnErrors)
			{
				CustomAnimationData customAnimationData = default(CustomAnimationData);
				customAnimationData.LoadFromJson(jsonText);
				jsonErrors = customAnimationData.jsonErrors;
			}
			else
			{
				jsonErrors = LevelBase.LoadCustomCharacter(useEditorData ? scnEditor.instance.customCharacterData : scnGame.instance.currentLevel.customCharacterData, customCharacterName, jsonText, texture2D, outlineTex, glowTex, hurtTex);
			}
			if (jsonErrors.Count > 0)
			{
				RDBaseDllDummy.printes("Failed loading custom character");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses the same start test as CreateRow, presents the row, and then hides it if
		/// hideAtStart is set.
		/// </summary>
		public override void Run()
		{
			bool start = game.barToScrubTo <= conductor.barNumber;
			RowEntity ent = game.rows[row].ent;
			ent.Present(start);
			if (hideAtStart)
			{
				ent.Hide(false, false);
			}
		}

		/// <summary>
		/// Returns the row number from 1, followed by the character's name. For example, row 0
		/// gives "1. &lt;name&gt;". A custom character shows its own name. Returns an empty string
		/// when the editor has no rows.
		/// </summary>
		public string GetRowString(bool shortName = false)
		{
			if (editor.rowsData == null || editor.rowsData.Count == 0)
			{
				return string.Empty;
			}
			string characterName = ((character == Character.Custom) ? customCharacterName : (shortName ? RDString.Get($"enum.Character.{character}.short") : RDString.GetEnumValue(character)));
			return $"{row + 1}. {characterName}";
		}
	}
}
