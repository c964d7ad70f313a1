namespace RDLevelEditor
{
	public class Conditional_LastHit : Conditional
	{
		public Conditional_LastHit(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.LastHit;
	}
}
