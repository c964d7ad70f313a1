using System.Collections;
using System.IO;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnPrebar, -10, RoomsUsage.OneRoom, false, false, false, false, 0, false)]
	public class LevelEvent_MakeSprite : LevelEvent_Base
	{
		[JsonProperty]
		public string spriteId { get; set; }

		[JsonProperty]
		public string filename { get; set; }

		[JsonProperty]
		public Character character { get; set; }

		/// <summary>
		/// A custom sprite takes its sheet (and the clips of a JSON file of the same name, if there is one) from the level
		/// folder, keyed by its filename; any other character takes the character's own.
		/// </summary>
		public override IEnumerator Prepare()
		{
			CustomAnimationData data = default;
			if (character != Character.Custom)
			{
				data = scrChar.baseCharacterAnimations[character];
			}
			else if (!string.IsNullOrEmpty(filename))
			{
				Texture2D texture = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, filename);
				string json = RDEditorUtils.LoadLevelText(scnGame.levelToLoadSource, Path.ChangeExtension(filename, "json"), "", false);
				LevelBase.LoadCustomCharacter(level.customCharacterData, filename, json, texture, null, null, null);
				level.customCharacterData.TryGetValue(filename, out data);
			}
			data.clips ??= new System.Collections.Generic.Dictionary<string, CustomAnimation.Clip>();
			GameObject go = new GameObject(spriteId, typeof(MeshRenderer), typeof(MeshFilter));
			go.GetComponent<MeshFilter>().mesh = new Mesh();
			go.transform.SetParent(game.rooms[room].spriteContainer, false);
			go.transform.localPosition = new Vector3(vfx.RDWidth / 2f, vfx.RDHeight / 2f);
			CustomSprite sprite = go.AddComponent<CustomSprite>();
			sprite.renderer = go.GetComponent<MeshRenderer>();
			sprite.renderer.material.mainTexture = data.mainTexture;
			sprite.customAnimation = go.AddComponent<CustomAnimation>();
			sprite.customAnimation.data = data;
			level.sprites[spriteId] = sprite;
			sprite.PlayExpression("neutral", 1f);
			prepared = true;
			yield break;
		}
	}
}
