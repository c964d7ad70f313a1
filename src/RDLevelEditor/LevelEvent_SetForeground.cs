/*
 * Level event that, at its beat, shows one or more images, optionally animated, on the foreground
 * texture layer of each chosen room, or hides that layer when no images are loaded. Prepare loads
 * the textures ahead of time, and Run hands them to the layer together with the display settings.
 * Encode and Decode map the speed property to and from scrollX/scrollY keys, and Decode also
 * accepts a single image string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor;

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true)]
public class LevelEvent_SetForeground : LevelEvent_Base, IDurationHaver
{
	/// <summary>
	/// Filled by Prepare with one texture per image, in order; it stays null when images is empty,
	/// which makes Run hide the layer.
	/// </summary>
	private Texture2D[] textures;

	[JsonProperty("image", "")]
	[Image(true, null)]
	public string[] images { get; set; } = System.Array.Empty<string>();

	[JsonProperty("")]
	public ColorOrPalette color { get; set; } = Color.white;

	[JsonProperty("", "", null, "", false, true, "EnableFpsIf")]
	[FloatInfo(0f, float.PositiveInfinity)]
	public float fps { get; set; } = 30f;

	[JsonProperty("")]
	[Dropdown(new string[] { "ScaleToFill", "AspectFit", "AspectFill", "Center", "Tiled" }, false, null)]
	public ContentMode contentMode { get; set; } = ContentMode.ScaleToFill;

	[JsonProperty("", "", null, "", false, true, "EnableIfTiled")]
	[ToggleGroup(false, null, null, null, false, null, 14)]
	public TilingType tilingType { get; set; }

	[JsonProperty("", "", null, "", false, true, "EnableIfTiled")]
	[PositionPicker(false, true, "px", false, null)]
	public Float2 speed { get; set; } = new Float2(0f, 0f);

	[JsonProperty("", "", null, "", false, true, "EnableIntervalIf")]
	[InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
	[FloatInfo(0.01f, float.PositiveInfinity)]
	public float interval { get; set; } = 1f;

	[JsonProperty("", "", null, "", false, true, "EnableIfTiled")]
	public Ease ease { get; set; } = Ease.Linear;

	[JsonProperty("", "", null, "", false, true, "EnableIfTiled")]
	[InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
	[FloatInfo(0f, float.PositiveInfinity)]
	public float duration { get; set; }

	/// <summary>
	/// Frame rate only matters when there is more than one image.
	/// </summary>
	public bool EnableFpsIf()
	{
		return images.Length > 1;
	}

	/// <summary>
	/// Speed, tiling type and ease apply only to Tiled content.
	/// </summary>
	public bool EnableIfTiled()
	{
		return contentMode == ContentMode.Tiled;
	}

	public bool EnableIntervalIf()
	{
		return tilingType == TilingType.Pulse;
	}

	/// <summary>
	/// Loads every image's texture before playback, and for each image also requests the foreground
	/// layer of every room other than -1. prepared is set even when there are no images.
	/// </summary>
	public override IEnumerator Prepare()
	{
		if (images.Length != 0)
		{
			textures = new Texture2D[images.Length];
			int index = 0;
			string[] imageNames = images;
			for (int i = 0; i < imageNames.Length; i++)
			{
				textures[index] = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, imageNames[i]);
				int[] roomIndices = rooms;
				foreach (int room in roomIndices)
				{
					if (room != -1)
					{
						game.rooms[room].GetTextureLayer(RDSortingLayer.Foreground);
					}
				}
				index++;
			}
		}
		prepared = true;
		yield return null;
	}

	public override string Encode()
	{
		string text = base.Encode();
		// Only the tiled case writes scroll keys, by rewriting the exact text the base encoder
		// produces. For speed (2, 3), ", "speed": [2, 3]" becomes ", "scrollX": 2, "scrollY": 3".
		if (EnableIfTiled())
		{
			text = text.Replace($", \"speed\": [{speed.x}, {speed.y}]", $", \"scrollX\": {speed.x}, \"scrollY\": {speed.y}");
		}
		return text;
	}

	public override void Decode(Dictionary<string, object> dict)
	{
		// A single image string is wrapped into a list; an empty string becomes an empty list.
		if (dict.ContainsKey("image") && dict["image"] is string image)
		{
			dict["image"] = (image != string.Empty) ? new List<object> { image } : new List<object>();
		}
		base.Decode(dict);
		// Checked after base.Decode so that contentMode is already decoded when EnableIfTiled is
		// called; both keys must be present.
		if (dict.ContainsKey("scrollX") && dict.ContainsKey("scrollY") && EnableIfTiled())
		{
			speed = new Float2(float.Parse(dict["scrollX"].ToString()), float.Parse(dict["scrollY"].ToString()));
		}
	}

	public override void Run()
	{
		int[] roomIndices = rooms;
		foreach (int room in roomIndices)
		{
			// Each room gets its own delegate, which runs on the event's beat.
			RunOnBeat(delegate
			{
				if (textures != null && textures.Length != 0)
				{
					// Scrolling is on only for the Scroll tiling type, and the duration is
					// converted to time starting from beat - 1.
					vfx.GetForegroundTextureLayer(room).Show(textures, contentMode, FilterMode.Point, color.ToColor(), RDSortingLayer.Foreground, 0, speed.ToVector2(), fps, conductor.DurationBeatsToTime(beat - 1f, duration), ease, tilingType == TilingType.Scroll, false, interval, beat - 1f);
				}
				else
				{
					vfx.GetForegroundTextureLayer(room).gameObject.SetActive(false);
				}
			});
		}
	}

	public override string GetTooltipText()
	{
		if (images == null || images.Length == 0)
		{
			return null;
		}
		// With more than four images, the first four are listed and then a count: six images give
		// four names followed by "+2...".
		if (images.Length > 4)
		{
			return string.Format("{0},\n+{1}...", string.Join(",\n", images.Take<string>(4)), images.Length - 4);
		}
		return string.Join(",\n", images);
	}
}
