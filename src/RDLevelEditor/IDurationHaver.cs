/*
 * Empty marker interface for types that have a duration.
 */
namespace RDLevelEditor
{
	public interface IDurationHaver
	{
	}
}
