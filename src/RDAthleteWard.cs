/*
 * Environment for a sports ward that switches stadium, night and storm layers and keeps home and
 * away counts shown on two text scoreboards.
 */
using UnityEngine;

public class RDAthleteWard : RDEnvironment
{
	public RDEnvironment stadiumEnvironment;
	public GameObject physioFg;
	public GameObject night;
	public GameObject storm;
	public TextMesh homeScoreboard;
	public TextMesh awayScoreboard;
	public bool trackingScore;
	private int homeScore;
	private int awayScore;

	public void SetStadium(bool stadium)
	{
		stadiumEnvironment.gameObject.SetActive(stadium);
		physioFg.SetActive(!stadium);
	}

	public void SetNightMode(bool night)
	{
		this.night.SetActive(night);
	}

	public void SetStorm(bool storm)
	{
		this.storm.SetActive(storm);
	}

	public void UpdateScoreboard(HitType hitType, Beat beat, bool home)
	{
		if (hitType != HitType.Hit)
		{
			return;
		}
		// Only hits count. Each adds one to its side's total and redraws that board from index 0.
		int score = home ? ++homeScore : ++awayScore;
		SetScoreboardLightsWithString(home, score.ToString(), 0, true);
	}

	public void SetScoreboardLightsWithString(bool home, string text, int startIndex, bool clear)
	{
		TextMesh board = home ? homeScoreboard : awayScoreboard;
		string lights = clear ? "" : board.text;
		// Pads with spaces so the written span fits, then overwrites from startIndex. With
		// "12345", text "ab" and start 1, the board becomes "1ab45". With clear set, the old text
		// is dropped first.
		lights = lights.PadRight(startIndex + text.Length);
		board.text = lights.Remove(startIndex, text.Length).Insert(startIndex, text);
	}

	public void ClearAllLights()
	{
		homeScoreboard.text = "";
		awayScoreboard.text = "";
	}
}
