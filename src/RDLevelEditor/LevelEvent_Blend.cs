/*
 * Level event that, on its beat, changes how the sprite named by its target blends. It sets two
 * integer shader properties on that sprite renderer's material, with a fixed pair of values for
 * each blend type. A missing sprite only logs a message.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, true, -10, false)]
	public class LevelEvent_Blend : LevelEvent_Base
	{
		[JsonProperty(null, null, null, null, false, true, null)]
		[Dropdown(new string[]
		{
			"None",
			"Additive",
			"Multiply",
			"Invert"
		}, false, null)]
		public SpriteBlendType blendType { get; set; }

		public override void Run()
		{
			this.RunOnBeat(delegate()
			{
				// The sprite is looked up by target when the beat runs, so it must exist by then.
				if (!LevelEvent_Base.level.sprites.ContainsKey(this.target))
				{
					Debug.Log("Blend - didn't found matching id " + this.target);
					return;
				}
				Material material = LevelEvent_Base.level.sprites[this.target].GetComponent<Renderer>().material;
				SpriteBlendType spriteBlendType = this.blendType;
				// Pairs written to _BlendFirst and _BlendSecond: Additive 1 and 1, Multiply 2 and
				// 10, Invert 4 and 10, and None or any other value 1 and 10.
				if (spriteBlendType != SpriteBlendType.Additive)
				{
					if (spriteBlendType != SpriteBlendType.Multiply)
					{
						if (spriteBlendType != SpriteBlendType.Invert)
						{
							material.SetInt("_BlendFirst", 1);
							material.SetInt("_BlendSecond", 10);
							return;
						}
						material.SetInt("_BlendFirst", 4);
						material.SetInt("_BlendSecond", 10);
						return;
					}
					else
					{
						material.SetInt("_BlendFirst", 2);
						material.SetInt("_BlendSecond", 10);
						return;
					}
				}
				else
				{
					material.SetInt("_BlendFirst", 1);
					material.SetInt("_BlendSecond", 1);
					return;
				}
			}, false, null, -1f, false, false, false);
		}

		/// <summary>
		/// The tooltip is the blend type's text from RDString.
		/// </summary>
		public override string GetTooltipText()
		{
			return RDString.GetEnumValue<SpriteBlendType>(this.blendType);
		}
	}
}
