/*
 * Two choices: Off, the zero default, or FourBeat.
 */
namespace RDLevelEditor
{
	public enum SetXs
	{
		Off,
		FourBeat
	}
}
