/*
 * Data for a selectable character: levels keyed by Difficulty, portraits and BPM for normal and
 * hard, and three flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectableCharacter : MonoBehaviour
{
	public Dictionary<Difficulty, Level> levels = new Dictionary<Difficulty, Level>();

	public Character[] portraitsNormal;

	public Character[] portraitsHard;

	public float bpmNormal;

	public float bpmHard;

	public bool isBossLevel;

	public bool leftPager;

	public bool skipCamAnimOnSelect;
}
