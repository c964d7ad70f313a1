/*
 * Base for editor objects: exposes the editor's timeline and plays sounds through a named mixer
 * group, LevelEditorParent by default.
 */
namespace RDLevelEditor
{
	public class RDEditorBase : RDBase
	{
		public Timeline timeline => editor.timeline;

		public void LevelEditorPlaySound(string sound, string group = "LevelEditorParent", float volume = 1f, float pitch = 1f, float pan = 0f)
		{
			PlaySound(sound, volume, RDUtils.GetMixerGroup(group), pitch, pan);
		}
	}
}
