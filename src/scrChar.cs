using System;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;

public class scrChar : Entity
{
	public static Dictionary<Character, CustomAnimationData> baseCharacterAnimations;

	public Character character;

	public CustomAnimation customAnimation;

	public string neutralAnimName = "neutral";

	public string happyAnimName = "happy";

	public string beepAnimName = "beep";
	public string barelyAnimName = "barely";
	public string missedAnimName = "missed";
	public string prehitAnimName = "prehit";

	public bool keepAnimation;

	public bool noBeat;

	public bool noBeep;

	public bool noHappy;

	public bool noMiss;

	public override void Awake()
	{
		base.Awake();
		customAnimation = gameObject.AddComponent<CustomAnimation>();
	}

	/// <summary>
	/// Shows a character's sheet from its neutral expression: a base character's from the data loaded at boot, or a custom one's.
	/// </summary>
	public void SetCharacter(Character character, CustomAnimationData data)
	{
		this.character = character;
		customAnimation.data = data;
		customAnimation.currentClip = null;
		PlayExpression(neutralAnimName, true);
	}

	public bool ExpressionExists(string expression, bool custom)
	{
		return customAnimation.data.clips != null && customAnimation.data.clips.ContainsKey(expression);
	}

	public bool IsCurrentExpression(string expression, bool custom)
	{
		return customAnimation.currentClip?.name == expression;
	}

	/// <summary>
	/// Plays the expression if the character has it; unless it loops or keepAnimation is set, the neutral expression follows it.
	/// A playing expression is only restarted with restart, and force plays over a kept one.
	/// </summary>
	public void PlayExpression(string expression, bool restart = false, bool force = false, float speed = 1f, bool loop = false, float delay = 0f)
	{
		if (expression == null || !ExpressionExists(expression, false) || (keepAnimation && !force && expression != neutralAnimName))
		{
			return;
		}
		customAnimation.Play(customAnimation.data.clips[expression], restart, speed, loop || expression == neutralAnimName);
	}

	private void Update()
	{
		if (customAnimation.finished && !keepAnimation)
		{
			PlayExpression(neutralAnimName, true);
		}
	}
}
