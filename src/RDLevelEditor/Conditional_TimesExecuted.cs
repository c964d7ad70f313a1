/*
 * Conditional holding a maxTimes count, one by default.
 */
namespace RDLevelEditor
{
	[ConditionalInfo]
	public class Conditional_TimesExecuted : Conditional
	{
		public int maxTimes = 1;

		public Conditional_TimesExecuted(int id) : base(id)
		{
		}

		public override ConditionalType type => ConditionalType.TimesExecuted;
	}
}
