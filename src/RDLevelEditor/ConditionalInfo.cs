/*
 * Describes a conditional class by its name without the Conditional_ prefix (Conditional_LastHit
 * gives LastHit) and by its ConditionalInfo attribute, or null if it has none.
 */
using System;

namespace RDLevelEditor
{
	public class ConditionalInfo
	{
		public readonly string name;
		public readonly ConditionalInfoAttribute attribute;

		public ConditionalInfo(Type type)
		{
			name = type.Name.Replace("Conditional_", "");
			attribute = (ConditionalInfoAttribute)Attribute.GetCustomAttribute(type, typeof(ConditionalInfoAttribute));
		}
	}
}
