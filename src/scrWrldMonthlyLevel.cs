using System;
using UnityEngine;

public class scrWrldMonthlyLevel : MonoBehaviour
{
	public void TransitionFromQuitToIntroScene()
	{
		throw new NotImplementedException("gap");
	}
}
