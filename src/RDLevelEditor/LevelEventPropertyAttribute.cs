/*
 * Marks a property for the event editor; ShowProperty defaults to true.
 */
using System;

namespace RDLevelEditor
{
	public class LevelEventPropertyAttribute : Attribute
	{
		public bool ShowProperty { get; set; } = true;
	}
}
