using System;
using UnityEngine;

public class RDArm : MonoBehaviour
{
	public RDPlayer player;
	public Entity hand;
	public Entity button;
	public Entity buttonEffect;
	public Entity[] allSprites = new Entity[0];
	public Entity[] dontOutline = new Entity[0];
	public bool playerCanUse = true;
	public bool cpuCanUse = true;
	[NonSerialized] public HandAction currentAction = HandAction.Hide;

	public void SetToCharacter(Character character)
	{
		throw new NotImplementedException("gap");
	}

	public void SetDefibMode(DefibMode mode)
	{
		throw new NotImplementedException("gap");
	}

	public void SetVisible(bool visible)
	{
		throw new NotImplementedException("gap");
	}

	public void Toggle(HandAction action, float timeMultiplier, bool returnImmediately, bool forceRaise)
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleNervous(bool on)
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleCatching(bool on)
	{
		throw new NotImplementedException("gap");
	}
}
