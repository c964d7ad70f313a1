using System;

namespace RDLevelEditor
{
	public class FloatExpression2PropertyInfo : BasePropertyInfo
	{
		public FloatExpression2 Clamp(FloatExpression2 value)
		{
			throw new NotImplementedException("gap");
		}
	}
}
