/*
 * Builds a clip table from JSON. Setup stores the main texture and resets the clip and error
 * collections, then hands the text to LoadFromJson, which stores each clip under its name. Parse
 * failures and invalid clips are recorded in jsonErrors instead of being thrown, so callers check
 * that list after loading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using RDLevelEditor;
using UnityEngine;

/// <summary>
/// A character's sprite sheet and its clips, read from JSON:
/// { "name": "...", "size": [frameWidth, frameHeight], "clips": [ { "name": "neutral", "frames": [0, 1], "fps": 8, "loop": true } ] }.
/// </summary>
public struct CustomAnimationData
{
	public class JsonError
	{
		public string message;
	}

	public string name;
	public Texture2D mainTexture;
	public Vector2Int size;
	public Dictionary<string, CustomAnimation.Clip> clips;
	public List<JsonError> jsonErrors;

	public void Setup(string json, Texture2D mainTexture, Texture2D outlineTexture, Texture2D glowTexture, Texture2D freezeTexture)
	{
		this.mainTexture = mainTexture;
		clips = new Dictionary<string, CustomAnimation.Clip>();
		jsonErrors = new List<JsonError>();
		if (json != null)
		{
			LoadFromJson(json);
		}
	}

	public void LoadFromJson(string json)
	{
		// The ??= lets LoadFromJson run on a default struct whose collections are still null, not
		// only after Setup.
		clips ??= new Dictionary<string, CustomAnimation.Clip>();
		jsonErrors ??= new List<JsonError>();
		try
		{
			JObject root = JObject.Parse(json);
			// A missing name keeps the previous one.
			name = (string)root["name"] ?? name;
			if (root["size"] is JArray sizeArray)
			{
				// Only the first two entries are read, as width and height.
				size = new Vector2Int((int)sizeArray[0], (int)sizeArray[1]);
			}
			// Each entry is cast to JObject. A non-object entry throws InvalidCastException, which
			// the catch records; the clips already added stay, and the remaining entries are
			// skipped.
			foreach (JObject clip in root["clips"] ?? new JArray())
			{
				// Missing fields take defaults: frames becomes {0}, fps 12 and loop false. Only a
				// missing or empty name, or an explicitly empty frames array, is rejected below.
				var c = new CustomAnimation.Clip
				{
					name = (string)clip["name"],
					frames = clip["frames"]?.ToObject<int[]>() ?? new[] { 0 },
					fps = (float?)clip["fps"] ?? 12f,
					loop = (bool?)clip["loop"] ?? false
				};
				if (string.IsNullOrEmpty(c.name) || c.frames.Length == 0)
				{
					jsonErrors.Add(new JsonError { message = "clip without a name or frames" });
					continue;
				}
				// A repeated clip name overwrites the earlier clip.
				clips[c.name] = c;
			}
		}
		catch (Exception e) when (e is Newtonsoft.Json.JsonException or InvalidCastException or FormatException or ArgumentException)
		{
			jsonErrors.Add(new JsonError { message = e.Message });
		}
	}
}
