/*
 * Tiling modes: Scroll, the zero default, or Pulse.
 */
namespace RDLevelEditor
{
	public enum TilingType
	{
		Scroll,
		Pulse
	}
}
