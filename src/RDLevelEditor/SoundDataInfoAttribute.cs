/*
 * Attribute that takes an isSong flag but stores nothing.
 */
using System;

namespace RDLevelEditor
{
	public class SoundDataInfoAttribute : Attribute
	{
		public SoundDataInfoAttribute(bool isSong = false)
		{
		}
	}
}
