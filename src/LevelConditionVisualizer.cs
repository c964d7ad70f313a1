using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelConditionVisualizer : MonoBehaviour
{
	public void Show(RectTransform origin, List<LevelSettingName> settings)
	{
		throw new NotImplementedException("gap");
	}
}
