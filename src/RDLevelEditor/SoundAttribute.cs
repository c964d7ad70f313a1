using System;

namespace RDLevelEditor
{
	public class SoundAttribute : Attribute
	{
		public SoundAttribute(string labelKey = null, bool hasVolume = true, bool hasPitch = false, bool hasPan = false, bool hasOffset = false, string extraSounds = null)
		{
		}
	}
}
