/*
 * Window dance preset kinds, from Move (the zero default) to ShakePer.
 */
namespace RDLevelEditor
{
	public enum WindowDancePreset
	{
		Move,
		Sway,
		Wrap,
		Ellipse,
		ShakePer
	}
}
