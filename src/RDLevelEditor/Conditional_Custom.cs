/*
 * Conditional carrying a free-text expression, empty by default, and not marked constant.
 */
namespace RDLevelEditor
{
	[ConditionalInfo]
	public class Conditional_Custom : Conditional
	{
		public string expression = "";

		public Conditional_Custom(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.Custom;
	}
}
