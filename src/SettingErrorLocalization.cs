/*
 * A serializable pairing of a level setting name with a list of conditions.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SettingErrorLocalization
{
	public LevelSettingName settingName;

	public List<SettingCondition> errors = new List<SettingCondition>();
}
