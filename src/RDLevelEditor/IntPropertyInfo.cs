/*
 * Slider and toggle-group saves check for this type to store an int.
 */
namespace RDLevelEditor
{
	public class IntPropertyInfo : BasePropertyInfo
	{
	}
}
