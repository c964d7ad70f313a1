/*
 * Zoom modes: None, the zero default, then Max and Min.
 */
namespace RDLevelEditor
{
	public enum ZoomMode
	{
		None,
		Max,
		Min
	}
}
