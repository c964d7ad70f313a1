/*
 * Sets up two train assets for a two-room level. The train in room 1 keeps its tracks and wheels.
 * The train in room 0 is stripped down to its night sky. Both rooms' row containers move down 30
 * units, and FlipTrain can mirror either train later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RDLevelEditor;
using RDTools;
using UnityEngine;

public class Level_Rollerdisco : LevelBase
{
	public Level_Rollerdisco(RDLevelData data) : base(data)
	{
		
	}
	
	RDTrain train;
	RDTrain train2;
	public override IEnumerator LoadBigAssets()
	{
		// train sits at room 1's x offset and train2 at x 0, both raised 130 units.
		train = LoadLevelAsset<RDTrain>();
		train.transform.LocalMoveX(RDRoom.RoomsXOffset);
		train.transform.LocalMoveY(130);
		room1.SetRowContainerY(amount: -30f);
		train.SetNightMode(true);
		
		//ROOM 0
		train2 = LoadLevelAsset<RDTrain>();
		train2.transform.LocalMoveX(0);
		train2.transform.LocalMoveY(130);
		room0.SetRowContainerY(amount: -30f);
		train2.tracks.gameObject.SetActive(false);
		foreach (Transform wheel in train2.wheels)
		{
			wheel.gameObject.SetActive(false);
		}
		train2.SetNightMode(true);
		// Hides every child of the night container except the nightSky sprite; children without a
		// tk2dSprite are hidden too.
		foreach (Transform item in train2.nightContainer.transform)
		{
			if (item.GetComponent<tk2dSprite>() == null || item.GetComponent<tk2dSprite>() != train2.nightSky)
			{
				item.gameObject.SetActive(false);
			}
		}

		yield return null;
	}

	/// <summary>
	/// true flips train in room 1 and false flips train2 in room 0; the parameter hides the room1
	/// member inside this method.
	/// </summary>
	public void FlipTrain(bool room1, bool flipped)
	{
		if (room1) train.xReversed = flipped;
		else train2.xReversed = flipped;
	}
}
