using System;
using RDLevelEditor;
using UnityEngine;

/// <summary>
/// A beat to press at inputTime (song seconds); a held beat is held until releaseTime. Its row's player box judges it.
/// </summary>
public class Beat : MonoBehaviour
{
	public int rowID;
	public RDPlayer player;
	public double inputTime;
	public double releaseTime;
	public bool hasHeldPulses;
	public LevelEvent_AddFreeTimeBeat freeTimeEvent;
	public string label;
	public float mistakeWeight = 1f;
	public float marginMultiplier = 1f;
	public bool held;

	public void RefreshMistakeWeight()
	{
		mistakeWeight = scnGame.instance.rows[rowID].mistakeWeight;
	}
}
