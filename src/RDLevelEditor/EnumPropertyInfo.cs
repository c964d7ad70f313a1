/*
 * Property info that For creates for enum values, holding the enum type (the underlying type for
 * nullables).
 */
using System;

namespace RDLevelEditor
{
	public class EnumPropertyInfo : BasePropertyInfo
	{
		public Type enumType;
	}
}
