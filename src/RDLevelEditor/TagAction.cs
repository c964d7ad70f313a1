/*
 * Tag actions: run, enable or disable one tag or all tags.
 */
namespace RDLevelEditor
{
	public enum TagAction
	{
		Run,
		RunAll,
		Enable,
		Disable,
		EnableAll,
		DisableAll
	}
}
