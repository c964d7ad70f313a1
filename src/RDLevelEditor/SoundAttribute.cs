/*
 * Sound field attribute that stores only extraSounds, which is null unless given; the other
 * parameters are accepted and not stored.
 */
using System;

namespace RDLevelEditor
{
	public class SoundAttribute : Attribute
	{
		public readonly string extraSounds;

		public SoundAttribute(string labelKey = null, bool hasVolume = true, bool hasPitch = false, bool hasPan = false, bool hasOffset = false, string extraSounds = null)
		{
			this.extraSounds = extraSounds;
		}
	}
}
