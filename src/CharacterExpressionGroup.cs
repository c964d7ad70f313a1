/// <summary>
/// Names of the expressions shown for missed, barely, neutral and happy results; the parameterless
/// constructor takes them from GC's default expression constants.
/// </summary>
public class CharacterExpressionGroup
{
	public string missed;
	public string barely;
	public string neutral;
	public string happy;

	public CharacterExpressionGroup() : this(GC.MissedExpression, GC.BarelyExpression, GC.NeutralExpression, GC.HappyExpression)
	{
	}

	public CharacterExpressionGroup(string missed, string barely, string neutral, string happy)
	{
		this.missed = missed;
		this.barely = barely;
		this.neutral = neutral;
		this.happy = happy;
	}
}
