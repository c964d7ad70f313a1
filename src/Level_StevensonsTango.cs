/*
 * Slides and toggles parts of the physio ward in room 0. The ward component is fetched on first
 * use and then cached.
 */
using UnityEngine;
using DG.Tweening;
using RDLevelEditor;
using tk2dRuntime.TileMap;
using BitStrap;
using Newtonsoft.Json.Linq;

public class Level_StevensonsTango : LevelBase
{
	private RDAthleteWard physioWard {
		get
		{
			if (_physioWard == null) {
				_physioWard = room0.athleteWard.GetComponent<RDAthleteWard>();
			}
			return _physioWard;
		}
	}
	
	private RDAthleteWard _physioWard;
	
	public Level_StevensonsTango(RDLevelData data) : base(data) { }

	public override void Init()
	{
	}

	public override void preactions()
	{
	}

	public override void actions()
	{
	}

	public void MoveBackground(float posX, float durationInBeats, string ease)
	{
		// The length is given in beats and converted to seconds starting from the current beat,
		// with Ease.Linear passed as the fallback for the ease name.
		float durInSeconds = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats);
		Ease e = RDUtils.ParseEnum(ease, Ease.Linear);
		physioWard.transform.DOLocalMoveX(posX, durInSeconds).SetEase(e);
	}

	public void ToggleForeground(bool toggled)
	{
		// Only the renderer is toggled, so the foreground object itself stays active.
		physioWard.physioFg.GetComponent<MeshRenderer>().enabled = toggled;
	}
}
