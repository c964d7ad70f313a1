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
	Dictionary<string, string> knots = new Dictionary<string, string>();
	RDInkCallback onEnd;
	PlayStyleChange? unfreezeType;

	/// <summary>
	/// Reads Resources/Dialogue/file: knots as the editor exports them, a "*knot*" line, its pages, then "-> END".
	/// </summary>
	public void Load(string file)
	{
		knots.Clear();
		string text = Resources.Load<TextAsset>("Dialogue/" + file)?.text;
		if (text == null)
		{
			Debug.LogWarning("Dialogue file not found: " + file);
			return;
		}
		string knot = null;
		foreach (string line in text.Replace("\r", "").Split('\n'))
		{
			string t = line.Trim();
			if (t.Length > 2 && t.StartsWith("*") && t.EndsWith("*"))
			{
				knot = t.Trim('*');
				knots[knot] = "";
			}
			else if (t == "-> END")
			{
				knot = null;
			}
			else if (knot != null && t.Length > 0)
			{
				knots[knot] += (knots[knot].Length > 0 ? "\n" : "") + t;
			}
		}
	}

	/// <summary>
	/// Plays a knot of the loaded file, its {names} replaced by inkParams; the callback runs when it ends. A missing knot
	/// ends at once.
	/// </summary>
	public RDInk Run(string knot, RDInkCallback callback, Dictionary<string, object> inkParams = null)
	{
		if (!knots.TryGetValue(knot, out string text))
		{
			Debug.LogWarning("Dialogue knot not found: " + knot);
			Stop(true);
			gameObject.SetActive(true);
			running = StartCoroutine(ShowPages(new string[0]));
			onEnd = callback;
			return this;
		}
		foreach (KeyValuePair<string, object> param in inkParams ?? new Dictionary<string, object>())
		{
			text = text.Replace("{" + param.Key + "}", param.Value?.ToString());
		}
		Debug.Log("Dialogue knot " + knot);
		RunFromText(text, panelSide, portraitSide, type == RDInkType.Active);
		onEnd = callback;
		return this;
	}

	public RDInk Run(string file, string knot)
	{
		Load(file);
		return Run(knot, callback: null);
	}

	/// <summary>
	/// Plays dialogue written in the level event itself, after its "[[ink:this]]".
	/// </summary>
	public void RunInlineInk(string text)
	{
		RunFromText(text.Trim(), panelSide, portraitSide, type == RDInkType.Active);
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
		onEnd = null;
		unfreezeType = null;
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

	/// <summary>
	/// The level takes freezeType while the dialogue plays and unfreezeType when it ends.
	/// </summary>
	public RDInk Freeze(PlayStyleChange freezeType, PlayStyleChange unfreezeType)
	{
		activeDialoguePresent = true;
		scrConductor.instance.SetPlayStyle(freezeType);
		this.unfreezeType = unfreezeType;
		return this;
	}

	/// <summary>
	/// The bar is prolonged while the dialogue plays, then the level goes on to the next bar.
	/// </summary>
	public RDInk Prolong(int bars)
	{
		return Freeze(PlayStyleChange.Prolong, PlayStyleChange.OnNextBar);
	}

	public RDInk JumpOnEnd()
	{
		unfreezeType = PlayStyleChange.Immediately;
		return this;
	}

	public RDInk BeatLoopOnlyOnEnd()
	{
		unfreezeType = PlayStyleChange.BeatLoopOnly;
		return this;
	}

	public void SetType(RDInkType type)
	{
		this.type = type;
	}

	public void SetPanelAnchor(float y)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(position.x, y, position.z);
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
	/// Each line is a page, "Speaker: text" or only text; the dialogue ends after the last page, one without pages on the
	/// next frame, once its caller has set how the level goes on after it.
	/// </summary>
	IEnumerator ShowPages(string[] pages)
	{
		isPlaying = true;
		if (pages.Length == 0)
		{
			yield return null;
		}
		foreach (string page in pages)
		{
			int colon = page.IndexOf(':');
			speakerText.text = colon > 0 ? page.Substring(0, colon).Trim() : "";
			dialogueText.text = colon > 0 ? page.Substring(colon + 1).Trim() : page.Trim();
			Debug.Log($"Dialogue ({panelSide} panel, portrait {portraitSide}): {speakerText.text}: {dialogueText.text}");
			yield return new WaitForSeconds(PageTime + dialogueText.text.Length * CharacterTime);
		}
		running = null;
		RDInkCallback callback = onEnd;
		PlayStyleChange? unfreeze = unfreezeType;
		Stop(true);
		Debug.Log("Dialogue ended");
		if (unfreeze != null)
		{
			scrConductor.instance.SetPlayStyle(unfreeze.Value);
		}
		callback?.Invoke();
	}
}
