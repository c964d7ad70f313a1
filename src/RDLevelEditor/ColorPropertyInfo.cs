/*
 * Property info that BasePropertyInfo.For creates for ColorOrPalette values, with a hasAlpha flag.
 */
namespace RDLevelEditor
{
	public class ColorPropertyInfo : BasePropertyInfo
	{
		public bool hasAlpha;
	}
}
