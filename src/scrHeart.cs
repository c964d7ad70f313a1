using System;
using UnityEngine;

/// <summary>
/// A row's heart: misses gather and explode by the level's interval; it cracks at the level's misses to crack.
/// </summary>
public class scrHeart : Entity
{
	public RowEntity ent;

	public float misses;

	public bool cracked;

	public int pendingExplosions;

	public double explodeTime;

	public bool infected;

	public void ChangeSprite(string spriteName)
	{
		sprite.SetSprite(sprite.Collection, spriteName);
	}

	public void SetMisses(float misses)
	{
		LevelBase level = scnGame.instance.currentLevel;
		scrConductor conductor = scrConductor.instance;
		if (misses > this.misses && level.heartExplodeType != HeartExplodeType.Disabled)
		{
			if (pendingExplosions == 0)
			{
				float interval = Math.Max(level.crotchetsToExplode, 0.001f);
				explodeTime = level.heartExplodeType == HeartExplodeType.Instant ? conductor.visualPos : conductor.SongTime((float)Math.Ceiling(conductor.currentBeat / interval) * interval, true);
			}
			pendingExplosions++;
		}
		this.misses = misses;
		if (!cracked && misses >= level.missesToCrackHeart)
		{
			DoFinalCrack();
		}
	}

	private void Update()
	{
		if (pendingExplosions > 0 && scrConductor.instance.visualPos >= explodeTime)
		{
			float volume = scnGame.instance.currentLevel.heartExplodeMultiplier;
			scrConductor.PlayImmediately("sndHeartExplosion", volume);
			Debug.Log(FormattableString.Invariant($"Heart of row {ent.row.id} explodes at {explodeTime:0.000} s: {pendingExplosions} miss(es), volume {volume:0.##}"));
			pendingExplosions = 0;
		}
	}

	/// <summary>
	/// The heart is infected at once, without its animation.
	/// </summary>
	public void QuickInfect()
	{
		infected = true;
		Debug.Log($"Heart of row {ent.row.id} infected");
	}

	/// <summary>
	/// The heart is infected over its animation; no clip for it is named, so it ends infected as QuickInfect leaves it.
	/// </summary>
	public void InfectAnimation()
	{
		QuickInfect();
	}

	public void Reset()
	{
		misses = 0f;
		cracked = false;
		pendingExplosions = 0;
	}

	public void DoFinalCrack()
	{
		cracked = true;
		Debug.Log(FormattableString.Invariant($"Heart of row {ent.row.id} cracks after {misses} misses"));
	}
}
