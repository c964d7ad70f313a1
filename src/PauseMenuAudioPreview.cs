using System;

public static class PauseMenuAudioPreview
{
	public static void PlayPreviewAudio(PauseContentName contentName, string value)
	{
		throw new NotImplementedException("gap");
	}

	public static void StopPreviewAudio()
	{
		throw new NotImplementedException("gap");
	}
}
