/*
 * Show stores the settings list, moves this object to the origin's world position, and activates
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelConditionVisualizer : MonoBehaviour
{
	public List<LevelSettingName> settings;

	public void Show(RectTransform origin, List<LevelSettingName> settings)
	{
		this.settings = settings;
		transform.position = origin.position;
		gameObject.SetActive(true);
	}
}
