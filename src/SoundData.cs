/*
 * Holds one sound's settings as whole-number percentages, stored under dictionary keys that the
 * caller can choose, so one class can read and write fields with different names. Decode reads a
 * parsed dictionary, Encode writes five of the values back under the same keys, and Validate
 * clamps them. Prepare is run as a coroutine: it loads a sound that names an audio file and, for a
 * song, gives its offset in seconds to scrConductor. PlayImmediately then plays the sound through
 * scrConductor, with the percentages turned into fractions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;

public class SoundData
{
	public string filename;

	/// <summary>
	/// Volume, pitch, pan and both pitch limits are percentages with 100 as normal; the Percentage
	/// properties read them as fractions.
	/// </summary>
	public int volume = 100;

	public int pitch = 100;

	public int pan;

	/// <summary>
	/// Offset is in milliseconds; Prepare divides it by 1000, so 250 becomes 0.25 s.
	/// </summary>
	public int offset;

	public int minPitch = 100;

	public int maxPitch = 100;

	/// <summary>
	/// Prepare sets this from the file extension.
	/// </summary>
	public bool externalClip;

	public bool used;

	public GameSoundType groupSubtype;

	public bool forEditor;

	public bool isASong;

	public bool usePriority;

	/// <summary>
	/// These key names are used by both Encode and Decode; the constructor's defaults match the
	/// field names.
	/// </summary>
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
		// Setting a fraction rounds it to a whole percent: 0.456 is stored as 46 and reads back as
		// 0.46.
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

	/// <summary>
	/// The filename also serves as the key into the conductor's externalSoundData and as the name
	/// the conductor plays.
	/// </summary>
	public string conductorFilename => filename;

	public bool IsExternalClip()
	{
		return RDUtils.HasAudioFileExtension(filename);
	}

	/// <summary>
	/// Loads an audio file from the level's folder into the level's prepared clips (null when it cannot be loaded), and
	/// gives a song's offset to the conductor.
	/// </summary>
	public IEnumerator Prepare()
	{
		externalClip = IsExternalClip();
		// Only a clip that FindClip reports as New is loaded, and the coroutine waits until that
		// load finishes.
		if (externalClip && RDEditorUtils.FindClip(filename, isASong, true, "") == RDAudioLoadType.New)
		{
			yield return RDEditorUtils.AudioClipFromFilename(filename);
		}
		if (isASong)
		{
			// This overwrites any earlier offset stored for the same filename.
			scrConductor.instance.externalSoundData[conductorFilename] = new SongOffset(offset * 0.001f);
		}
	}

	public void PlayImmediately(string mixerPath)
	{
		scrConductor.PlayImmediately(conductorFilename, volumePercentage, RDUtils.GetMixerGroup(mixerPath), pitchPercentage, panPercentage);
	}

	/// <summary>
	/// Volume and pitch are clamped to 0..300 and pan to -100..100, as a SoundDataStruct's are.
	/// </summary>
	public void Validate()
	{
		volume = Mathf.Clamp(volume, 0, 300);
		pitch = Mathf.Clamp(pitch, 0, 300);
		pan = Mathf.Clamp(pan, -100, 100);
	}

	/// <summary>
	/// Only values are copied; the keys, forEditor, isASong, usePriority and externalClip stay
	/// those of the target.
	/// </summary>
	public void CopyFrom(SoundData other)
	{
		filename = other.filename;
		volume = other.volume;
		pitch = other.pitch;
		pan = other.pan;
		offset = other.offset;
		minPitch = other.minPitch;
		maxPitch = other.maxPitch;
		used = other.used;
		groupSubtype = other.groupSubtype;
	}

	/// <summary>
	/// The sound as flat pairs under its own keys, with no separator after the last.
	/// </summary>
	public string Encode(bool classicSound)
	{
		// minPitch, maxPitch, groupSubtype and used are not written.
		return RDEditorUtils.EncodeString(filenameKey, filename, false) + RDEditorUtils.EncodeInt(volumeKey, volume, false) + RDEditorUtils.EncodeInt(pitchKey, pitch, false) + RDEditorUtils.EncodeInt(panKey, pan, false) + RDEditorUtils.EncodeInt(offsetKey, offset, true);
	}

	/// <summary>
	/// Reads the keys that are there and keeps the rest; a sound without a used key is used.
	/// </summary>
	public void Decode(Dictionary<string, object> dict)
	{
		if (dict.TryGetValue(filenameKey, out object value))
			filename = value as string;
		if (dict.TryGetValue(volumeKey, out value))
			volume = Convert.ToInt32(value);
		if (dict.TryGetValue(pitchKey, out value))
			pitch = Convert.ToInt32(value);
		if (dict.TryGetValue(panKey, out value))
			pan = Convert.ToInt32(value);
		if (dict.TryGetValue(offsetKey, out value))
			offset = Convert.ToInt32(value);
		if (dict.TryGetValue(keyGroupSubtype, out value))
			groupSubtype = Enum.Parse<GameSoundType>((string)value);
		// A missing used key gives true; a present one is decoded by DecodeBool.
		used = !dict.TryGetValue(keyUsed, out value) || RDEditorUtils.DecodeBool(value);
	}
}
