/*
 * Conditional on the last hit: a row, defaulting to any row, and a hit result, defaulting to Hit.
 */
namespace RDLevelEditor
{
	[ConditionalInfo]
	public class Conditional_LastHit : Conditional
	{
		/// <summary>
		/// -1 means any row.
		/// </summary>
		public int row = -1;
		public HitType result = HitType.Hit;

		public Conditional_LastHit(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.LastHit;
	}
}
