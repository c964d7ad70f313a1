using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundData
{
	public string filename;

	public int volume = 100;

	public int pitch = 100;

	public int pan;

	public int offset;

	public int minPitch = 100;

	public int maxPitch = 100;

	public bool externalClip;

	public bool used;

	public GameSoundType groupSubtype;

	public bool forEditor;

	public bool isASong;

	public bool usePriority;

	public string filenameKey;

	public string volumeKey;

	public string pitchKey;

	public string panKey;

	public string offsetKey;

	public string keyGroupSubtype;

	public string keyUsed;

	public SoundData(bool forEditor = false, string filename = null, string filenameKey = "filename", string volumeKey = "volume", string pitchKey = "pitch", string panKey = "pan", string offsetKey = "offset", string keyGroupSubtype = "groupSubtype", string keyUsed = "used", bool isASong = false, bool usePriority = false)
	{
		this.forEditor = forEditor;
		this.filename = filename;
		this.filenameKey = filenameKey;
		this.volumeKey = volumeKey;
		this.pitchKey = pitchKey;
		this.panKey = panKey;
		this.offsetKey = offsetKey;
		this.keyGroupSubtype = keyGroupSubtype;
		this.keyUsed = keyUsed;
		this.isASong = isASong;
		this.usePriority = usePriority;
	}

	public float volumePercentage
	{
		get => volume * 0.01f;
		set => volume = Mathf.RoundToInt(value * 100f);
	}

	public float pitchPercentage
	{
		get => pitch * 0.01f;
		set => pitch = Mathf.RoundToInt(value * 100f);
	}

	public float panPercentage
	{
		get => pan * 0.01f;
		set => pan = Mathf.RoundToInt(value * 100f);
	}

	public float minPitchPercentage
	{
		get => minPitch * 0.01f;
		set => minPitch = Mathf.RoundToInt(value * 100f);
	}

	public float maxPitchPercentage
	{
		get => maxPitch * 0.01f;
		set => maxPitch = Mathf.RoundToInt(value * 100f);
	}

	public string conductorFilename => throw new NotImplementedException("gap");

	public bool IsExternalClip()
	{
		throw new NotImplementedException("gap");
	}

	public IEnumerator Prepare()
	{
		throw new NotImplementedException("gap");
	}

	public void PlayImmediately(string mixerPath)
	{
		throw new NotImplementedException("gap");
	}

	public void Validate()
	{
		throw new NotImplementedException("gap");
	}

	public void CopyFrom(SoundData other)
	{
		throw new NotImplementedException("gap");
	}

	public string Encode(bool classicSound)
	{
		throw new NotImplementedException("gap");
	}

	public void Decode(Dictionary<string, object> dict)
	{
		throw new NotImplementedException("gap");
	}
}
