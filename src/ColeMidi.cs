/*
 * Serialized patterns, each an array of notes that each hold one SpriteRenderer; both arrays start
 * empty rather than null.
 */
using System;
using UnityEngine;

public class ColeMidi : MonoBehaviour
{
	[Serializable]
	public class Note
	{
		public SpriteRenderer renderer;
	}

	[Serializable]
	public class Pattern
	{
		public Note[] notes = new Note[0];
	}

	public Pattern[] patterns = new Pattern[0];
}
