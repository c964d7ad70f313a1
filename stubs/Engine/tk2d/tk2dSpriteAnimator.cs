// Stand-in for tk2d's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation, tk2dSpriteAnimationClip): the animator keeps its current clip and steps its frames with the simulated clock, setting the sprite's frame.
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name = "";
	public float fps = 30f;
	public WrapMode wrapMode;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public enum DeltaTimeStyle
	{
		Default,
		Realtime,
		ClampTo3FPS
	}

	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public DeltaTimeStyle deltaTimeStyle;
	public tk2dSpriteAnimationClip CurrentClip;
	public bool Playing;
	float clipTime;

	public int CurrentFrame => (int)clipTime;

	/// <summary>
	/// When the object has no tk2d sprite, this stub adds a tk2dSprite; tk2d's own animator adds
	/// none.
	/// </summary>
	public tk2dBaseSprite Sprite => GetComponent<tk2dBaseSprite>() ?? gameObject.AddComponent<tk2dSprite>();

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (Library != null)
			foreach (var clip in Library.clips)
				if (clip.name == name)
					return clip;
		return null;
	}

	public bool IsCurrentClip(string name) => CurrentClip != null && CurrentClip.name == name;

	public void Play()
	{
		if (Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length)
			Play(Library.clips[DefaultClipId]);
	}

	public void Play(string name, bool reset)
	{
		var clip = GetClipByName(name);
		if (clip == null)
		{
			Playing = false;
			return;
		}
		if (reset || clip != CurrentClip || !Playing)
			Play(clip);
	}

	void Play(tk2dSpriteAnimationClip clip)
	{
		CurrentClip = clip;
		clipTime = 0f;
		Playing = clip.frames.Length > 0;
		ShowFrame();
	}

	void Update()
	{
		if (!Playing)
			return;
		float dt = deltaTimeStyle == DeltaTimeStyle.Realtime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (deltaTimeStyle == DeltaTimeStyle.ClampTo3FPS)
			dt = Mathf.Min(dt, 1f / 3f);
		int count = CurrentClip.frames.Length;
		clipTime += dt * CurrentClip.fps;
		if (clipTime >= count)
		{
			if (CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
				clipTime %= count;
			else
			{
				clipTime = count - 1;
				Playing = false;
			}
		}
		ShowFrame();
	}

	void ShowFrame()
	{
		if (CurrentClip.frames.Length == 0)
			return;
		var frame = CurrentClip.frames[CurrentFrame];
		if (frame.spriteCollection != null)
			Sprite.Collection = frame.spriteCollection;
		Sprite.SetSprite(frame.spriteId);
	}
}
