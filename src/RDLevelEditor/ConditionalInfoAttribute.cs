/*
 * Marks a Conditional class; isConstant is set on the Language, Narration and PlayerMode
 * conditionals.
 */
using System;

namespace RDLevelEditor
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ConditionalInfoAttribute : Attribute
	{
		public bool isConstant;
	}
}
