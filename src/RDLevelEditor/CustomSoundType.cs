/*
 * Kinds of custom sound a level can set.
 */
namespace RDLevelEditor
{
	public enum CustomSoundType
	{
		CueSound,
		MusicSound,
		BeatSound,
		HitSound,
		OtherSound
	}
}
