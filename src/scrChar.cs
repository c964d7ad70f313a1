using System;
using System.Collections.Generic;
using RDLevelEditor;

public class scrChar : Entity
{
	public static Dictionary<Character, CustomAnimationData> baseCharacterAnimations;

	public Character character;

	public CustomAnimation customAnimation;

	public string neutralAnimName = "neutral";

	public string happyAnimName;

	public string beepAnimName;
	public string barelyAnimName;
	public string missedAnimName;
	public string prehitAnimName;

	public bool keepAnimation;

	public bool noBeat;

	public bool noBeep;

	public bool noHappy;

	public bool noMiss;

	public bool ExpressionExists(string expression, bool custom)
	{
		throw new NotImplementedException("gap");
	}

	public bool IsCurrentExpression(string expression, bool custom)
	{
		throw new NotImplementedException("gap");
	}

	public void PlayExpression(string expression, bool restart = false, bool force = false, float speed = 1f, bool loop = false, float delay = 0f)
	{
		throw new NotImplementedException("gap");
	}
}
