/*
 * A serializable holder of a single recommended flag.
 */
using System;

[Serializable]
public class SettingCondition
{
	public bool recommended;
}
