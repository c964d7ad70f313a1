namespace RDLevelEditor
{
	public enum NarrateSkipBeats
	{
		Off,
		Custom
	}
}
