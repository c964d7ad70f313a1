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
		throw new NotImplementedException("gap");
	}

	public void LoadFromJson(string json)
	{
		throw new NotImplementedException("gap");
	}
}
