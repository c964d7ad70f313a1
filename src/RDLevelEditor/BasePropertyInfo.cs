using System;
using System.Reflection;

namespace RDLevelEditor
{
	public class BasePropertyInfo
	{
		public PropertyInfo propertyInfo;
		public Attribute controlAttribute;

		public virtual BasePropertyInfo NullableUnderlying => this;
	}
}
