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
		throw new NotImplementedException("gap");
	}

	public void ClearMistakes(RDPlayer player)
	{
		throw new NotImplementedException("gap");
	}

	public void SaveMistakesData()
	{
		throw new NotImplementedException("gap");
	}
}
