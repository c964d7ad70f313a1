using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The boss level's health bars, each a bar scaled along x to what is left: each player's heart (misses left before it cracks) and the boss's hits left.
/// </summary>
public class HPBarController : MonoBehaviour
{
	public class BossHP : MonoBehaviour
	{
		public Transform bar;
		public int maxHP;
		public int hp;

		public void SetMaxHP(int hp)
		{
			maxHP = this.hp = hp;
			bar.localScale = Vector3.one;
		}

		public void DealDamage(HitType hitType)
		{
			if (hitType != HitType.Hit || hp == 0)
			{
				return;
			}
			hp--;
			bar.localScale = new Vector3((float)hp / maxHP, 1f, 1f);
		}
	}

	public class HeartHP : MonoBehaviour
	{
		public bool useMistakes;
		public Transform bar;

		/// <summary>
		/// The share of misses left before the player's heart cracks: the player's mistakes with useMistakes, else the
		/// most misses on a row the player plays.
		/// </summary>
		public void Refresh(RDPlayer player)
		{
			scnGame game = scnGame.instance;
			MistakesManager mistakes = game.mistakesManager;
			float misses = useMistakes ? (player == RDPlayer.P2 ? mistakes.mistakesP2 : mistakes.mistakesP1)
				: game.rows.Where(r => r?.ent != null && r.GetCurrentPlayer() == player).Select(r => (float)r.ent.rowMisses).DefaultIfEmpty(0f).Max();
			bar.localScale = new Vector3(Mathf.Clamp01(1f - misses / game.currentLevel.missesToCrackHeart), 1f, 1f);
		}
	}

	public BossHP bossHP;
	public HeartHP player1HP;
	public HeartHP player2HP;
	public GameObject virus;
	public bool noP2BossBar;
	public bool settingVisibilityManually;

	private void Awake()
	{
		gameObject.SetActive(false);
		virus.SetActive(false);
	}

	private void Update()
	{
		player1HP.Refresh(RDPlayer.P1);
		player2HP.Refresh(RDPlayer.P2);
	}

	public void ShowVirus(bool show)
	{
		virus.SetActive(show);
	}

	/// <summary>
	/// Shows the bars at once, or hides them once the beats have passed; player 2's heart shows in two-player mode
	/// unless noP2BossBar.
	/// </summary>
	public void Show(bool show = true, float beats = 0f)
	{
		Debug.Log(FormattableString.Invariant($"HP bar {(show ? "shown" : "hidden")} over {beats} beats"));
		if (show)
		{
			gameObject.SetActive(true);
			player2HP.gameObject.SetActive(GC.twoPlayerMode && !noP2BossBar);
			return;
		}
		DOVirtual.DelayedCall(beats * scrConductor.instance.crotchet, () => gameObject.SetActive(false), false);
	}
}
