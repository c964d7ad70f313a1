/*
 * Sets the cutscene bar description to the single pair (0, 48), and passes stutter-point, stutter
 * and resume commands on to the sparkline balloons in room 1.
 */
using UnityEngine;
using DG.Tweening;
using RDLevelEditor;
using tk2dRuntime.TileMap;
using BitStrap;
using Newtonsoft.Json.Linq;

public class Level_SparkLine : LevelBase
{
	public Level_SparkLine(RDLevelEditor.RDLevelData data) : base(data) { }

	public override void Init()
	{
		cutsceneBarsDesc = new[]
		{
			(0, 48)
		};
	}

	public void BalloonsSetStutterPoint() {
		room1.sparklineBalloons.SetStutterPoint();
	}
	
	public void BalloonsStutter() {
		room1.sparklineBalloons.Stutter();
	}
	
	public void BalloonsResume() {
		room1.sparklineBalloons.Resume();
	}
}
