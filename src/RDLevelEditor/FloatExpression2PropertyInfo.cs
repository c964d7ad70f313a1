using System;

namespace RDLevelEditor
{
	public class FloatExpression2PropertyInfo : BasePropertyInfo
	{
		/// <summary>
		/// A position picker's values have no bounds.
		/// </summary>
		public FloatExpression2 Clamp(FloatExpression2 value)
		{
			return value;
		}
	}
}
