using System;
using System.Collections;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.UI;

public class RDInk : MonoBehaviour
{
	public delegate void RDInkCallback();

	public enum PanelSide
	{
		Bottom,
		Top
	}

	public enum PortraitSide
	{
		Left,
		Right
	}

	public AudioSource speechSource;
	[NonSerialized] public RDInkType type;
	[NonSerialized] public bool isPlaying;
	[NonSerialized] public bool activeDialoguePresent;
	public Text speakerText;
	public Text dialogueText;
	[NonSerialized] public PanelSide panelSide;
	[NonSerialized] public PortraitSide portraitSide;
	[NonSerialized] public int panelRoom;

	/// <summary>
	/// Seconds a page stays up: a base time and a little more for each character.
	/// </summary>
	const float PageTime = 1f, CharacterTime = 0.05f;

	Coroutine running;

	public void Load(string file)
	{
		throw new NotImplementedException("gap");
	}

	public RDInk Run(string knot, RDInkCallback callback, Dictionary<string, object> inkParams = null)
	{
		throw new NotImplementedException("gap");
	}

	public RDInk Run(string file, string knot)
	{
		throw new NotImplementedException("gap");
	}

	public void RunInlineInk(string text)
	{
		throw new NotImplementedException("gap");
	}

	public void RunFromText(string text, PanelSide panelSide, PortraitSide portraitSide, bool active)
	{
		Stop(true);
		SetPanelSide(panelSide);
		SetPortraitSide(portraitSide);
		activeDialoguePresent = active;
		gameObject.SetActive(true);
		running = StartCoroutine(ShowPages(text.Split('\n')));
	}

	public void Stop(bool instant)
	{
		if (running != null)
		{
			StopCoroutine(running);
			running = null;
		}
		isPlaying = false;
		activeDialoguePresent = false;
		speakerText.text = "";
		dialogueText.text = "";
		gameObject.SetActive(false);
	}

	public RDInk Freeze(PlayStyleChange freezeType, PlayStyleChange unfreezeType)
	{
		activeDialoguePresent = true;
		return this;
	}

	public RDInk Prolong(int bars)
	{
		throw new NotImplementedException("gap");
	}

	public RDInk JumpOnEnd()
	{
		throw new NotImplementedException("gap");
	}

	public RDInk BeatLoopOnlyOnEnd()
	{
		throw new NotImplementedException("gap");
	}

	public void SetType(RDInkType type)
	{
		this.type = type;
	}

	public void SetPanelAnchor(float y)
	{
		throw new NotImplementedException("gap");
	}

	public void SetPanelRoom(int room)
	{
		panelRoom = room;
	}

	public void SetPanelSide(PanelSide side)
	{
		panelSide = side;
	}

	public void SetPortraitSide(PortraitSide side)
	{
		portraitSide = side;
	}

	/// <summary>
	/// Each line is a page, "Speaker: text" or only text; the dialogue ends after the last page.
	/// </summary>
	IEnumerator ShowPages(string[] pages)
	{
		isPlaying = true;
		foreach (string page in pages)
		{
			int colon = page.IndexOf(':');
			speakerText.text = colon > 0 ? page.Substring(0, colon).Trim() : "";
			dialogueText.text = colon > 0 ? page.Substring(colon + 1).Trim() : page.Trim();
			Debug.Log($"Dialogue ({panelSide} panel, portrait {portraitSide}): {speakerText.text}: {dialogueText.text}");
			yield return new WaitForSeconds(PageTime + dialogueText.text.Length * CharacterTime);
		}
		running = null;
		Stop(true);
		Debug.Log("Dialogue ended");
	}
}
