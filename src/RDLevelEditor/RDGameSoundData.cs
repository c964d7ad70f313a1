/*
 * A sound named by file, with volume, upper pitch limit and pan; volume and maxPitch default to 1.
 */
namespace RDLevelEditor
{
	public class RDGameSoundData
	{
		public string filename;
		public float volume = 1f;
		public float maxPitch = 1f;
		public float pan;
	}
}
