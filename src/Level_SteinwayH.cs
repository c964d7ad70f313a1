/*
 * Has empty per-bar hooks and only switches the bird rows' and row 4's volume and pan, the same
 * way as Level_Steinway.
 */
using System;
using UnityEngine;
using DG.Tweening;
using RDLevelEditor;
using tk2dRuntime.TileMap;
using BitStrap;
using Newtonsoft.Json.Linq;

public class Level_SteinwayH : LevelBase
{
	public Level_SteinwayH(RDLevelData data) : base(data) { }

	public override void Init()
	{
	}

	public override void preactions()
	{
	}

	public override void actions()
	{
	}
	
	public void ToggleBirdsVolume(bool on, bool solo)
	{
		float volume = on ? 0.9f : 0f;
		for (int i = 0; i < 4; i++)
		{
			// Solo keeps only row 0. In two-player mode all four rows pan to player 1's side.
			rows[i].rowSoundVolMultiplier = solo && i != 0 ? 0f : volume;
			rows[i].rowSoundPan = GC.twoPlayerMode ? GC.PanP1 : 0.25f * i;
		}
	}

	public void ToggleMrsStevensonVolume(bool on)
	{
		float volume = on ? 1 : 0;
		float pan = GC.twoPlayerMode ? GC.PanP2 : -0.5f;
		rows[4].rowSoundVolMultiplier = volume;
		rows[4].rowSoundPan = pan;
	}
}
