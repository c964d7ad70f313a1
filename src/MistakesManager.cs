/*
 * Adds up mistake amounts and timing offsets, overall and for each player. It can clear one
 * player's totals or both players' totals. SaveMistakesData copies the overall count into the
 * static savedMistakes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MistakesManager : MonoBehaviour
{
	public float mistakes;
	public float mistakesP1;
	public float mistakesP2;
	public float earlyOffsetsSum;
	public float earlyOffsetsSumP1;
	public float earlyOffsetsSumP2;
	public float lateOffsetsSum;
	public float lateOffsetsSumP1;
	public float lateOffsetsSumP2;
	public float totalOffsetsSum;
	public float totalOffsetsSumP1;
	public float totalOffsetsSumP2;
	public List<float> mistakeOffsetsListP1 = new List<float>();
	public List<float> mistakeOffsetsListP2 = new List<float>();

	public void AddMistake(RDPlayer player, float offset, float amount)
	{
		mistakes += amount;
		// Any player other than P2 is counted as P1.
		bool p2 = player == RDPlayer.P2;
		if (p2)
		{
			mistakesP2 += amount;
			mistakeOffsetsListP2.Add(offset);
		}
		else
		{
			mistakesP1 += amount;
			mistakeOffsetsListP1.Add(offset);
		}
		// Negative offsets count as early, and zero or positive ones as late. The total sums
		// magnitudes: offsets -0.02 and 0.03 give early -0.02, late 0.03 and total 0.05.
		if (offset < 0f)
		{
			earlyOffsetsSum += offset;
			if (p2) earlyOffsetsSumP2 += offset; else earlyOffsetsSumP1 += offset;
		}
		else
		{
			lateOffsetsSum += offset;
			if (p2) lateOffsetsSumP2 += offset; else lateOffsetsSumP1 += offset;
		}
		totalOffsetsSum += Math.Abs(offset);
		if (p2) totalOffsetsSumP2 += Math.Abs(offset); else totalOffsetsSumP1 += Math.Abs(offset);
	}

	public void ClearMistakes(RDPlayer player)
	{
		// Any player except P2 clears P1, and any player except P1 clears P2, so a value that is
		// neither clears both.
		if (player != RDPlayer.P2)
		{
			// Subtracting the player's share keeps mistakes equal to mistakesP1 plus mistakesP2,
			// as long as every addition went through AddMistake.
			mistakes -= mistakesP1;
			mistakesP1 = earlyOffsetsSumP1 = lateOffsetsSumP1 = totalOffsetsSumP1 = 0f;
			mistakeOffsetsListP1.Clear();
		}
		if (player != RDPlayer.P1)
		{
			mistakes -= mistakesP2;
			mistakesP2 = earlyOffsetsSumP2 = lateOffsetsSumP2 = totalOffsetsSumP2 = 0f;
			mistakeOffsetsListP2.Clear();
		}
	}

	/// <summary>
	/// The level's mistakes, kept for the scenes after it.
	/// </summary>
	public static float savedMistakes;

	public void SaveMistakesData()
	{
		savedMistakes = mistakes;
		Debug.Log(FormattableString.Invariant($"Mistakes saved: {mistakes}"));
	}
}
