/*
 * Control attribute for the beat modifiers control. It records four flags: left, middle and right
 * click, and synco beat. Each flag is off unless passed.
 */
using System;

namespace RDLevelEditor
{
	public class BeatModifiersAttribute : Attribute
	{
		public readonly bool leftClick;
		public readonly bool middleClick;
		public readonly bool rightClick;
		public readonly bool syncoBeat;

		public BeatModifiersAttribute(bool leftClick = false, bool middleClick = false, bool rightClick = false, bool syncoBeat = false, string labelKey = null)
		{
			this.leftClick = leftClick;
			this.middleClick = middleClick;
			this.rightClick = rightClick;
			this.syncoBeat = syncoBeat;
		}
	}
}
