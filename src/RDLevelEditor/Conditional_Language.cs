namespace RDLevelEditor
{
	public class Conditional_Language : Conditional
	{
		public Conditional_Language(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.Language;
	}
}
