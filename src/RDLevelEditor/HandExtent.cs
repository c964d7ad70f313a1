/*
 * Hand extent values; Short is the only one.
 */
namespace RDLevelEditor
{
	public enum HandExtent
	{
		Short
	}
}
