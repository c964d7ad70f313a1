/*
 * Carries the outcome type of an audio load.
 */
namespace RDLevelEditor
{
	public class RDAudioLoadResult
	{
		public RDAudioLoadType type;
	}
}
