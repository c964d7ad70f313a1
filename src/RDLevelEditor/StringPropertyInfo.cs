/*
 * A BasePropertyInfo subtype that adds nothing, giving string properties their own type.
 */
namespace RDLevelEditor
{
	public class StringPropertyInfo : BasePropertyInfo
	{
	}
}
