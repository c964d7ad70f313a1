/*
 * A component listing the setting errors it can show; the list starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelErrorContainer : MonoBehaviour
{
	public List<SettingErrorLocalization> showableErrors = new List<SettingErrorLocalization>();
}
