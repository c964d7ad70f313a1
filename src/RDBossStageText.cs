using System;
using UnityEngine;

public class RDBossStageText : MonoBehaviour
{
	public void Play(int stage, int phase, float speed = 1f)
	{
		throw new NotImplementedException("gap");
	}
}
