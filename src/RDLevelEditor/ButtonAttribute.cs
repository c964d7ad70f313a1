/*
 * Marks a property shown as a button; InspectorPanel.Awake invokes the event method named by
 * methodName on each click.
 */
using System;

namespace RDLevelEditor
{
	public class ButtonAttribute : Attribute
	{
		public readonly string methodName;
		public readonly string key;

		public ButtonAttribute(string methodName, string key = null)
		{
			this.methodName = methodName;
			this.key = key;
		}
	}
}
