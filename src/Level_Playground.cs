/*
 * A plain level that loads no assets and writes the bar number to debug text every bar. At bar 1
 * it sets 200 BPM, plays its one song and adds three matrix background layers.
 */
using System.Collections;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;

public class Level_Playground : LevelBase
{
	public Level_Playground(RDLevelData data) : base(data) { }

	public override void Init()
	{
		this.songsUsed = new string[] { "sndOrientalTechno" };
		this.heartExplodeType = HeartExplodeType.Instant;
		this.isOneRowButNotBoss = true;
	}

	public override IEnumerator LoadBigAssets()
	{
		yield return null;
	}

	Background[] arrMatrix;
	public override void preactions()
	{
		RDClass.Vfx.debugText = "Bar: " + this.conductor.barNumber;
		if (conductor.barNumber == 1)
		{
			conductor.SetBPM(200, true);
			PlayMusic(songsUsed[0]);

			// Layer n of the three gets background order 5 + n and scale 0.75 × (n + 1): 0.75, 1.5
			// and 2.25.
			arrMatrix = new Background[5];
			arrMatrix[0] = RDClass.Vfx.AddBg("Matrix/0", 0f, 1f, false, 0).SetBackgroundOrder(5).SetScale(0.75f);
			arrMatrix[1] = RDClass.Vfx.AddBg("Matrix/1", 0f, 2f, false, 0).SetBackgroundOrder(6).SetScale(1.5f);
			arrMatrix[2] = RDClass.Vfx.AddBg("Matrix/2", 0f, 3f, false, 0).SetBackgroundOrder(7).SetScale(2.25f);
		}
	}

	public override void actions()
	{
		int barNumber = conductor.barNumber;
		if (barNumber != 1)
		{
			return;
		}
	}
}
