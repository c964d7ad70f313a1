/*
 * Constant conditional on whether narration is on, true by default.
 */
namespace RDLevelEditor
{
	[ConditionalInfo(isConstant = true)]
	public class Conditional_Narration : Conditional
	{
		public bool enabled = true;

		public Conditional_Narration(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.Narration;
	}
}
