/*
 * Each frame, while the game is playing and not paused, judges this row's beats for the current
 * player. CPU and autoplay hit every due beat with no offset. A human press is matched to the
 * nearest beat that is not held and lies within the counted margin, and a human release can break
 * held beats. A sweep then retires held beats at their release time and marks unpressed beats past
 * the margin as complete misses. Judge sorts the offset into hit or miss bands, records it, tells
 * the level and scrExecuteOnHit, and then holds the beat, removes it or sends it to Mistake.
 */
using System;
using UnityEngine;
using RDLevelEditor;

/// <summary>
/// Takes its row's player's presses (or plays them itself for the CPU and autoplay) and judges the row's beats.
/// </summary>
public class scrPlayerbox : InvisibleEntity
{
	public float clumsyCPUTiming;

	public Color lastGlowColor;

	public bool forceTrueOffset;

	public bool holdAssist;

	public Row row;

	private static scnGame game => scnGame.instance;

	private void Update()
	{
		if (!game.playing || game.paused)
		{
			return;
		}
		RDPlayer player = row.GetCurrentPlayer();
		// All timing compares the conductor's visualPos with the beat times, in seconds.
		double now = game.conductor.visualPos;
		bool auto = player == RDPlayer.CPU || debugSettings.Auto;
		if (auto)
		{
			// Loops over a copy because Judge removes beats from game.beats.
			foreach (Beat beat in game.beats.ToArray())
			{
				if (beat.rowID == row.id && !beat.held && beat.inputTime <= now)
				{
					// Auto players always score a perfect hit with zero offset.
					Judge(beat, 0f, player);
				}
			}
		}
		else if (player == RDPlayer.P2 ? RDInput.p2Press : RDInput.p1Press)
		{
			Beat nearest = null;
			foreach (Beat beat in game.beats)
			{
				// The strict comparison keeps the earlier beat in the list when two are equally
				// near.
				if (beat.rowID == row.id && !beat.held && HitCheckBeat(GC.GAME_MARGIN_COUNTED, beat) && (nearest == null || Math.Abs(beat.inputTime - now) < Math.Abs(nearest.inputTime - now)))
				{
					nearest = beat;
				}
			}
			if (nearest != null)
			{
				// The offset is positive when the press comes after inputTime (late) and negative
				// when it comes before (early).
				Judge(nearest, (float)(now - nearest.inputTime), player);
			}
		}
		else if (player == RDPlayer.P2 ? RDInput.p2Release : RDInput.p1Release)
		{
			SpaceBarReleased(player);
		}
		foreach (Beat beat in game.beats.ToArray())
		{
			if (beat.rowID != row.id)
			{
				continue;
			}
			if (beat.held && now >= beat.releaseTime)
			{
				Log(beat, "held to its end");
				Remove(beat);
			}
			else if (!beat.held && now > beat.inputTime + GC.GAME_MARGIN_COUNTED * beat.marginMultiplier)
			{
				Log(beat, "Miss, not pressed");
				// The offset passed is the counted margin itself, positive as for a late press.
				Mistake(beat, GC.GAME_MARGIN_COUNTED * beat.marginMultiplier, player, HitType.MissCompletely);
			}
		}
	}

	private static float Margin(Beat beat, RDPlayer player)
	{
		// The base margin comes from scnGame.GetHitMargin for this player and is scaled per beat.
		return scnGame.GetHitMargin(player) * beat.marginMultiplier;
	}

	/// <summary>
	/// Within the hit margin a press is a hit; up to the barely margin a just miss; up to the counted margin a big miss.
	/// </summary>
	public static OffsetType GetOffsetType(float offset, float margin)
	{
		// With margin 0.05 and a barely margin of 0.1, an offset of -0.08 gives the early barely
		// band and 0.15 gives the late band beyond it.
		float abs = Math.Abs(offset);
		if (abs <= margin)
		{
			return OffsetType.Perfect;
		}
		// The sign marks early or late, and the magnitude is 1 for the barely band and 2 beyond
		// it. When the margin is already at least the barely margin, everything past it falls in
		// band 2.
		int late = offset < 0f ? -1 : 1;
		return (OffsetType)(abs <= Math.Max(margin, GC.GAME_MARGIN_BARELY) ? late : 2 * late);
	}

	private void Judge(Beat beat, float offset, RDPlayer player)
	{
		OffsetType offsetType = GetOffsetType(offset, Margin(beat, player));
		var hitInfo = new scnGame.HitInfo { offsetType = offsetType };
		// Every judged press is recorded here, including misses, both overall and per row (indexed
		// by row.id).
		game.allHitOffsets.Add(hitInfo);
		game.rowsHitOffsets[row.id].Add(hitInfo);
		beat.player = player;
		Log(beat, FormattableString.Invariant($"{(offsetType == OffsetType.Perfect ? "Hit" : "Miss")} {offsetType}, offset {offset * 1000f:+0;-0;0} ms"));
		// The level is told about the result before any hit or miss handling runs.
		game.currentLevel.OnHit(offsetType, beat);
		if (offsetType != OffsetType.Perfect)
		{
			// The early or late callbacks run before the miss callbacks that Mistake fires.
			scrExecuteOnHit.Run(offset < 0f ? HitType.EarlyOnly : HitType.LateOnly, row.id);
			// Band 1 counts as a JustMiss and band 2 as a BigMiss.
			Mistake(beat, offset, player, Math.Abs((int)offsetType) == 1 ? HitType.JustMiss : HitType.BigMiss);
			return;
		}
		if (player != RDPlayer.CPU)
		{
			(player == RDPlayer.P2 ? scnGame.p2HitTimes : scnGame.p1HitTimes).Add(Math.Abs(offset));
		}
		PlayClap(player);
		scrExecuteOnHit.Run(HitType.Hit, row.id);
		// A beat with held pulses stays in the list, marked held, until it is released early or
		// retired at releaseTime.
		if (beat.hasHeldPulses)
		{
			beat.held = true;
			return;
		}
		Remove(beat);
	}

	/// <summary>
	/// The clap a SetClapSounds event gave the hitter (player one, two or the CPU) for this row's type.
	/// </summary>
	private void PlayClap(RDPlayer player)
	{
		bool classic = row.rowType == RowType.Classic;
		// The clap sound depends on the hitter and on the row type: classic rows use the Hit
		// sounds, other rows the Bar oneshot sounds.
		GameSoundType type = player == RDPlayer.CPU ? (classic ? GameSoundType.HitCPU : GameSoundType.BarCPUOneshot) : player == RDPlayer.P2 ? (classic ? GameSoundType.HitP2 : GameSoundType.BarPlayerTwoOneshot) : (classic ? GameSoundType.PlayerHit : GameSoundType.BarPlayerOneshot);
		// Only player one's clap goes to a player-one mixer path. P2 and the CPU go to
		// FeedbackSoundsParent.
		scrConductor.PlayFeedback(type, 1f, RDUtils.GetMixerGroup(player == RDPlayer.P1 ? (classic ? MixerPath.PlayerOneClapClassic : MixerPath.PlayerOneClapOneshot) : "FeedbackSoundsParent"));
	}

	private void Mistake(Beat beat, float offset, RDPlayer player, HitType hitType)
	{
		// The beat is removed before damage and callbacks run, so they see it already gone.
		Remove(beat);
		game.OnMistakeOrHeal(offset, beat.mistakeWeight, row.ent, true, player);
		scrExecuteOnHit.Run(hitType, row.id);
	}

	private static void Remove(Beat beat)
	{
		game.beats.Remove(beat);
		Destroy(beat.gameObject);
	}

	private void Log(Beat beat, string result)
	{
		// Logs a line such as "Row 2 X: Hit Perfect, offset +12 ms (+0.012 s from 4.500 s)",
		// formatted in the invariant culture.
		Debug.Log(FormattableString.Invariant($"Row {row.id} {beat.label}: {result} ({game.conductor.visualPos - beat.inputTime:+0.000;-0.000;0.000} s from {beat.inputTime:0.000} s)"));
	}

	/// <summary>
	/// Letting go of a held beat before its end is a miss.
	/// </summary>
	public void SpaceBarReleased(RDPlayer player, bool silent = false)
	{
		double now = game.conductor.visualPos;
		foreach (Beat beat in game.beats.ToArray())
		{
			// A release within the last margin before releaseTime counts as holding to the end.
			// For example, with releaseTime 10.0 and a margin of 0.05, a release at 9.96 is fine,
			// while one at 9.9 is a miss with offset -0.1.
			if (beat.rowID == row.id && beat.held && now < beat.releaseTime - Margin(beat, player))
			{
				Log(beat, "Miss, released early");
				Mistake(beat, (float)(now - beat.releaseTime), player, HitType.Miss);
			}
		}
	}

	public bool HitCheckBeat(float margin, Beat beat)
	{
		// Inclusive at the edge: a press exactly margin × marginMultiplier away still counts.
		return Math.Abs(game.conductor.visualPos - beat.inputTime) <= margin * beat.marginMultiplier;
	}
}
