/// <summary>
/// Two choices, StoryLevelsOnly and AllLevels, backed by the default values 0 and 1.
/// </summary>
public enum AccessibilityScope
{
    StoryLevelsOnly,
    AllLevels
}
