using System;
using RDLevelEditor;
using UnityEngine;

public class Beat : MonoBehaviour
{
	public int rowID;
	public RDPlayer player;
	public double inputTime;
	public double releaseTime;
	public bool hasHeldPulses;
	public LevelEvent_AddFreeTimeBeat freeTimeEvent;

	public void RefreshMistakeWeight()
	{
		throw new NotImplementedException("gap");
	}
}
