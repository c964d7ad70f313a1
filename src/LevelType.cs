/// <summary>
/// Level kinds, from regular, intro and tutorial to boss, cutscene and disabled.
/// </summary>
public enum LevelType
{
	Regular,
	Intro,
	Tutorial,
	Boss,
	Cutscene,
	Disabled
}
