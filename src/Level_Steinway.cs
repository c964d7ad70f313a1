/*
 * At bar 2 this level assigns, for each of rooms 0 and 1, which hand Ian plays, which hands the
 * CPU and the players may use, and the CPU's hand. In two-player mode this follows each player's
 * hand setting. Other calls switch a room's hand layout and set the volume and pan of rows 0 to 4.
 */
using System;
using UnityEngine;
using DG.Tweening;
using RDLevelEditor;
using tk2dRuntime.TileMap;
using BitStrap;
using Newtonsoft.Json.Linq;

public class Level_Steinway : LevelBase
{
	public Level_Steinway(RDLevelData data) : base(data) { }

	public override void Init()
	{
	}

	public override void preactions()
	{
	}

	public override void actions()
	{
		if (conductor.barNumber == 2)
		{
			// Set positions of Ian's hands on bar 3
			if (GC.twoPlayerMode) {
				// p1Right is true when player 1's hand type is LeftHand. It and its negation are
				// passed so the CPU and the player get opposite hands.
				bool p1Right = game.GetP1HandUpdateType(false) == HandUpdateType.LeftHand;
				SetHandToIan(0, p1Right);
				SetHandsCPUCanUse(0, p1Right, !p1Right);
				SetHandsPlayersCanUse(0, !p1Right, p1Right);
				SetCPUHand(0, p1Right);
				
				bool p2Right = game.GetP2HandUpdateType(false) == HandUpdateType.LeftHand;
				SetHandToIan(1, p2Right);
				SetHandsCPUCanUse(1, p2Right, !p2Right);
				SetHandsPlayersCanUse(1, !p2Right, p2Right);
				SetCPUHand(1, p2Right);
			} else {
				// In single-player mode both rooms get the same fixed layout.
				SetHandToIan(0, false);
				SetHandsCPUCanUse(0, false, true);
				SetHandsPlayersCanUse(0, true, false);
				SetCPUHand(0, false);
				SetHandToIan(1, false);
				SetHandsCPUCanUse(1, false, true);
				SetHandsPlayersCanUse(1, true, false);
				SetCPUHand(1, false);
			}
		}
	}

	/// <summary>
	/// Without replace, the layout is BothHands. With replace, enabling gives the player's own hand
	/// type and disabling gives the other one; for a left-hand player, disabling gives RightHand.
	/// </summary>
	public void ToggleIanInRoom(int room, bool enable, bool replace)
	{
		bool p1 = room == 0;
		bool handLeft = false;
		HandUpdateType type = HandUpdateType.BothHands;
		if (replace)
		{
			// Figure out which hand Ian should use
			if (p1) {
				handLeft = game.GetP1HandUpdateType(false) == HandUpdateType.LeftHand;
			} else {
				handLeft = game.GetP2HandUpdateType(false) == HandUpdateType.LeftHand;
			}
			
			if (enable) {
				// Use the player's appropriate hand
				type = handLeft ? HandUpdateType.LeftHand : HandUpdateType.RightHand;
			} else {
				type = handLeft ? HandUpdateType.RightHand : HandUpdateType.LeftHand;
			}
		}
		game.GetHandControllerFromInt(room).UpdateHandsPositions(type);
	}
	
	public void ToggleBirdsVolume(bool on, bool solo)
	{
		float volume = on ? 0.9f : 0f;
		for (int i = 0; i < 4; i++)
		{
			// Solo mutes rows 1 to 3 and leaves only row 0 audible. In single-player mode the rows
			// pan to 0, 0.25, 0.5 and 0.75.
			rows[i].rowSoundVolMultiplier = solo && i != 0 ? 0f : volume;
			rows[i].rowSoundPan = GC.twoPlayerMode ? GC.PanP1 : 0.25f * i;
		}
	}

	public void ToggleMrsStevensonVolume(bool on)
	{
		float volume = on ? 1f : 0f;
		float pan = GC.twoPlayerMode ? GC.PanP2 : -0.5f;
		rows[4].rowSoundVolMultiplier = volume;
		rows[4].rowSoundPan = pan;
	}
}
