using System;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;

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
		throw new NotImplementedException("gap");
	}

	public void Stop(bool instant)
	{
		throw new NotImplementedException("gap");
	}

	public RDInk Freeze(PlayStyleChange freezeType, PlayStyleChange unfreezeType)
	{
		throw new NotImplementedException("gap");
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
		throw new NotImplementedException("gap");
	}

	public void SetPanelAnchor(float y)
	{
		throw new NotImplementedException("gap");
	}

	public void SetPanelRoom(int room)
	{
		throw new NotImplementedException("gap");
	}

	public void SetPanelSide(PanelSide side)
	{
		throw new NotImplementedException("gap");
	}

	public void SetPortraitSide(PortraitSide side)
	{
		throw new NotImplementedException("gap");
	}
}
