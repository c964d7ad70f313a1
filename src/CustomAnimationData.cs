using System;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;

public struct CustomAnimationData
{
	public class JsonError
	{
	}

	public string name;
	public Texture2D mainTexture;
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
		throw new NotImplementedException("gap");
	}
}
