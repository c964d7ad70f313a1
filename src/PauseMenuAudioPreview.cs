/*
 * Keeps at most one preview sound: each play stops the previous one first, and StopPreviewAudio
 * also forgets it.
 */
using UnityEngine;

public static class PauseMenuAudioPreview
{
	static AudioSource preview;

	public static void PlayPreviewAudio(PauseContentName contentName, string value)
	{
		StopPreviewAudio();
		preview = scrConductor.PlayImmediatelyIgnoringTimeScale(value, 1, RDUtils.GetMixerGroup("PauseMenu"));
	}

	public static void StopPreviewAudio()
	{
		if (preview != null)
		{
			preview.Stop();
		}
		preview = null;
	}
}
