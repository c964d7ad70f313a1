/*
 * Runs the two-player tutorial as a bar-by-bar script. Init picks the ink dialogue file, the skip
 * target and the shared inkParams, and preactions set up each bar's beat, freeze mode and hit
 * handlers. Hits and misses route to callText methods that run dialogue nodes, often with
 * callbacks that restart the beat. A per-frame handler added at bar 1 counts presses and triggers
 * a shout effect and dialogue when too many pile up in bar 3. Bar 8 fades out and moves to
 * levelToSkipTo.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class Level_Tutorial_1 : LevelBase
{
	/// <summary>
	/// Passed to the ink.Run calls so dialogue can fill in control names and strip colors.
	/// </summary>
	Dictionary<string, object> inkParams = new Dictionary<string, object>();
	bool helpGiven;
	Background notes;
	bool spacePressed;
	string dialogueFile;
	int pressCount;
	int shoutCount;
	/// <summary>
	/// Tentacle when scnBase.isDivekick is set, otherwise Farmer; used for the row made after the
	/// first dialogue.
	/// </summary>
	Character characterToShow { get { return scnBase.isDivekick? Character.Tentacle : Character.Farmer; } }
	public Level_Tutorial_1(RDLevelData data) : base(data) {}
	public override void Init()
	{
		levelType = LevelType.Tutorial;
		helpGiven = false;

		bool isBooth = scnBase.isBooth;
		bool isCustomButton = scnBase.isCustomButton;

		songsUsed = new string[] { "sndTutorial" };
		// Booth builds skip to OrientalInsomniac and pick an expo dialogue file by the
		// custom-button and two-player flags; other builds use the mobile tutorial file or the
		// two-player expo file and skip to OrientalTechno.
		if (isBooth)
		{
			levelToSkipTo = Level.OrientalInsomniac;
			if (isCustomButton)
				dialogueFile = "dia" + (GC.twoPlayerMode ? "ExpoTwoPlayer" : "TutorialExpo");
			else
				dialogueFile = "dia" + (GC.twoPlayerMode ? "ExpoTwoPlayer" : "TutorialExpoButton");
		}
		else
		{
			dialogueFile = scnBase.isMobile ? "diaTutorial.mobile" : "diaExpoTwoPlayer";
			levelToSkipTo = Level.OrientalTechno;
		}
		ink.Load(dialogueFile);
		if (isCustomButton) {
			inkParams["P1ControlName"] = RDString.Get("dialogue.P1ControlName.customButton");
			inkParams["P2ControlName"] = RDString.Get("dialogue.P2ControlName.customButton");
			inkParams["AnyControlName"] = RDString.Get("dialogue.AnyControlName.customButton");
		}
		var topStripCol = ColorWithCeilingSaturation(gc.player1StripColor);
		var bottomStripCol = ColorWithCeilingSaturation(gc.player2StripColor);
		inkParams["TopStripColor"] = topStripCol.ToHex();
		inkParams["BottomStripColor"] = bottomStripCol.ToHex();
	}

	Color ColorWithCeilingSaturation(Color color)
	{
		Color.RGBToHSV(color, out float h, out float s, out float v);
		// Example: a saturation of 0.9 becomes 0.7 while hue and value are kept; colors already at
		// or below 0.7 are unchanged.
		s = Mathf.Min(s, 0.7f);
		return Color.HSVToRGB(h, s, v);
	}
	public override IEnumerator LoadBigAssets()
	{
		RDUtils.ShowTutorialTheme("e2a21c".HexToColor(), "e2ba1c".HexToColor().WithAlpha(1f));
		yield return null;
	}
	public RDInk DiaTutorialHit(string node)
	{
		conductor.SetPlayStyle(PlayStyleChange.OnNextBar);
		return ink.Run(node, null, inkParams);
	}
	private void callText2()
	{
		string node2 = scnBase.isDivekick? "expoTwoPlayer1_divekick" : "expoTwoPlayer1";
		ink.Run(node2, new RDInk.RDInkCallback(delegate
		{
			// The row is created and its hand slid in from the callback passed to ink.Run, not at
			// once.
			game.MakeRow(RowType.Classic, 1, 1f, characterToShow, RDPlayer.P1, RDPlayer.P1, -1, false, 0, true, null, null, true);
			game.handController0.SlideIn(1);
		}), inkParams).Freeze(PlayStyleChange.Prolong, PlayStyleChange.OnNextBar);
	}

	
	private void callTextMiss()
	{
		pressCount = 0;
		// Only the first miss gets help: beats stop, the miss dialogue runs and its callback
		// restarts beat 1. Later misses just reset pressCount.
		if (!helpGiven)
		{
			helpGiven = true;
			game.StopBeats();
			ink.Run("expoTwoPlayer1Miss", new RDInk.RDInkCallback(delegate
			{
				game.OnBeat(1, false, null);
			}), inkParams).Prolong(0).BeatLoopOnlyOnEnd();
			game.OffBeat(1);
			return;
		}
	}

	private void callTextMisscom()
	{
		pressCount = 0;
		ink.Run("expoTwoPlayer1NoInput", null, inkParams);
	}

	private void callTextHit()
	{
		pressCount = 0;
		// missedAny selects the perfect-run node or expoTwoPlayer3.
		if (!missedAny)
		{
			DiaTutorialHit("expoTwoPlayer1Perfect");
		} else {
			DiaTutorialHit("expoTwoPlayer3");
		}
		conductor.SetPlayStyle(PlayStyleChange.OnNextBar);
	}

	private void callTextHit2()
	{
		DiaTutorialHit("expoTwoPlayer2");
		conductor.SetPlayStyle(PlayStyleChange.OnNextBar);
	}

	private void callTextHit3()
	{
		DiaTutorialHit("expoTwoPlayer3");
		conductor.SetPlayStyle(PlayStyleChange.OnNextBar);
	}

	private void callTextHit4()
	{
		DiaTutorialHit("expoTwoPlayer4");
		conductor.SetPlayStyle(PlayStyleChange.OnNextBar);
	}

	private void callTextHit5()
	{
		ink.Run("expoTwoPlayer5", null, inkParams).Prolong(0).JumpOnEnd();
		game.OffBeat(1);
	}

	private void spaceprompt()
	{
		// Run from the Timer set in bar 1; the prompt plays only if nobody has pressed yet.
		if (!spacePressed)
		{
			ink.Run("expoTwoPlayer0NoInput", null, inkParams).Prolong(0).JumpOnEnd();
			return;
		}
	}

	public override void preactions()
	{
		// Resetting here and in actions means pressCount only holds presses made since the latest
		// bar callback.
		pressCount = 0;

		switch (conductor.barNumber)
		{
		case 1:
			room0.showTextAboveBeatboxes = true;
			scrExecuteOnUpdate.Add(delegate
			{
				if (RDInput.anyPlayerPress) {
					spacePressed = true;
					if (game.beats.Count > 0) pressCount++;
				}
				// Presses count only while beats exist. Example: the eighth counted press in bar 3
				// makes pressCount 8, over 7, so beats stop, the shout runs and the count restarts
				// at 0. The first shout uses expoTwoPlayerEveryBeat and later ones use
				// expoTwoPlayerEveryBeat2.
				if (pressCount > 7 && conductor.barNumber == 3)
				{
					shoutCount++;
					string node = shoutCount > 1? "expoTwoPlayerEveryBeat2" : "expoTwoPlayerEveryBeat";
					pressCount = 0;
					game.StopBeats();
					RDClass.Vfx.ShoutEffect();
					ink.Run(node, new RDInk.RDInkCallback(delegate
					{
						game.OnBeat(1, false, null);
					}), inkParams).Prolong(0).BeatLoopOnlyOnEnd();
				}
			});
			game.nurseCount = true;
			game.handController0.HideInstant();
			LEDSign.status = RDString.Get("status.skipTutorial");
			Timer.Add(new TweenCallback(spaceprompt), 8f, true);
			ink.Run("expoTwoPlayer0", null, inkParams).Prolong(0).JumpOnEnd();
			conductor.SetBPM(88f, true);
			RDClass.Vfx.SetSpriteMode(SpriteMode.Glow, Color.black.WithAlpha(0.2f));
			return;
		case 2:
			conductor.Freeze(PlayStyleChange.Loop);
			PlayMusic(songsUsed[0]);
			Timer.Add(new TweenCallback(callText2), 3f, true);
			game.nurseCount = true;
			return;
		
		case 3:
			LEDSign.status = RDString.Get("status.hitOnSeventhBeatP1");
			LEDSign.showMarginError = true;
			game.OnBeatClassic(1, 1, 0f, 999f, 1, SwingBeatType.Normal, false, 0f);
			scrExecuteOnHit.Add(new System.Action(callTextHit), HitType.Hit, false);
			scrExecuteOnHit.Add(new System.Action(callTextMiss), HitType.JustMiss, true);
			scrExecuteOnHit.Add(new System.Action(callTextMiss), HitType.BigMiss, true);
			scrExecuteOnHit.Add(new System.Action(callTextMisscom), HitType.MissCompletely, true);
			return;
		case 4:
			game.OnBeat(1, false, null);
			conductor.Freeze(PlayStyleChange.BeatLoopOnly);
			scrExecuteOnHit.Add(new System.Action(callTextHit2), HitType.Hit, false);
			return;
		case 5:
			// From bar 5 the row belongs to player 2, so the next hit step is played by the second
			// player.
			game.ChangeRowPlayers(false, new RDPlayer[] {RDPlayer.P2}, false, 1, false, 0f, false, null);
			game.OnBeat(1, false, null);
			conductor.Freeze(PlayStyleChange.BeatLoopOnly);
			scrExecuteOnHit.Add(new System.Action(callTextHit3), HitType.Hit, false);
			return;
		case 6:
			game.OnBeat(1, false, null);
			conductor.Freeze(PlayStyleChange.BeatLoopOnly);
			scrExecuteOnHit.Add(new System.Action(callTextHit4), HitType.Hit, false);
			return;
		case 7:
			game.OnBeat(1, false, null);
			game.nurseCount = false;
			conductor.Freeze(PlayStyleChange.BeatLoopOnly);
			// The hit handlers are cleared before the last hit step registers callTextHit5.
			scrExecuteOnHit.Clear(false);
			scrExecuteOnHit.Add(new System.Action(callTextHit5), HitType.Hit, false);
			return;
		case 8:
			game.OffBeat(1);
			// The tutorial row is removed, then the fade runs at beat argument 0 and the level
			// change at beat argument 1.
			game.DeleteRow(1);
			scrExecuteOnCertainBeat.Add(delegate
			{
				RDClass.Vfx.FadeOut();
				FadeOutMusic();
			}, 0f);
			scrExecuteOnCertainBeat.Add(delegate
			{
				scnBase.GoToLevelWithEnum(levelToSkipTo);
			}, 1f);
			return;
		default:
			return;
		}
	}

	public override void actions()
	{
		pressCount = 0;

		// The nurse line plays in bar 3 only if no shout has happened yet.
		if (conductor.barNumber == 3 && shoutCount == 0)
		{
			ink.Run("expoTwoPlayer01Nurse", null, inkParams);
		}
	}
}
