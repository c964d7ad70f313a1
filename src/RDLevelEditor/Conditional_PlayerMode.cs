/*
 * Constant conditional on two-player mode, false by default.
 */
namespace RDLevelEditor
{
	[ConditionalInfo(isConstant = true)]
	public class Conditional_PlayerMode : Conditional
	{
		public bool twoPlayerMode;

		public Conditional_PlayerMode(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.PlayerMode;
	}
}
