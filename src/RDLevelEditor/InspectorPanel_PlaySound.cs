/*
 * Gives the sound control the play-sound event's mixer path. On refresh, the path is set just
 * before that control's own UpdateUI runs.
 */
namespace RDLevelEditor
{
	public class InspectorPanel_PlaySound : InspectorPanel
	{
		public override void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			var thisLevelEvent = (LevelEvent_PlaySound)levelEvent;
			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlaySound.sound))
				{
					((PropertyControl_Sound)prop.control).SetMixerPath(thisLevelEvent.GetMixerPath());
				}
				prop.UpdateUI(levelEvent);
			}
		}

		public override void SaveProperties(LevelEvent_Base levelEvent)
		{
			var thisLevelEvent = (LevelEvent_PlaySound)levelEvent;
			foreach (var prop in properties)
			{
				prop.Save(levelEvent);
			}
			// Runs after every property has been saved, so GetMixerPath reads the event's updated
			// values.
			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlaySound.sound))
				{
					((PropertyControl_Sound)prop.control).SetMixerPath(thisLevelEvent.GetMixerPath());
				}
			}
		}
	}
}
