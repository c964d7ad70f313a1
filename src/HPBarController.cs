using System;
using UnityEngine;

public class HPBarController : MonoBehaviour
{
	public class BossHP : MonoBehaviour
	{
		public void SetMaxHP(int hp)
		{
			throw new NotImplementedException("gap");
		}

		public void DealDamage(HitType hitType)
		{
			throw new NotImplementedException("gap");
		}
	}

	public class HeartHP : MonoBehaviour
	{
		public bool useMistakes;
	}

	public BossHP bossHP;
	public HeartHP player1HP;
	public HeartHP player2HP;
	public bool noP2BossBar;
	public bool settingVisibilityManually;

	public void ShowVirus(bool show)
	{
		throw new NotImplementedException("gap");
	}

	public void Show(bool show = true, float beats = 0f)
	{
		throw new NotImplementedException("gap");
	}
}
