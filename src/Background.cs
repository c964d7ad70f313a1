/*
 * Drives a background or foreground sprite. Chainable setters write into the shared BackgroundData
 * and the renderer. Update scrolls the material's texture offset by data.velocity and steps
 * through named sprite frames at fps. In HeadbobStyle mode the frame clock restarts at each whole
 * conductor beat and then holds on the last frame; in other modes the frames loop.
 */
using UnityEngine;

public class Background : Entity
{
	public BackgroundData data;
	public float fps;
	public bool updates = true;
	private string[] frames = new string[0];
	private float frameTime;
	/// <summary>
	/// Starts at -1 so the first ShowFrame call always sets a sprite.
	/// </summary>
	private int frame = -1;
	/// <summary>
	/// Starts at -1 so the first HeadbobStyle update treats beat 0 as a new beat and resets the
	/// clock.
	/// </summary>
	private int lastBeat = -1;

	public Background SetData(BackgroundData data)
	{
		this.data = data;
		transform.localScale = data.scale;
		// SetForeground also picks the sorting layer, which keeps data's foreground flag and the
		// renderer in step.
		return SetForeground(data.isForeground);
	}

	public Background SetFPS(float fps)
	{
		this.fps = fps;
		return this;
	}

	public Background SetTileType(TileType tileType)
	{
		data.tileType = tileType;
		return this;
	}

	public Background SetFollowBeat(FollowBeatType followBeatType)
	{
		data.followBeatType = followBeatType;
		return this;
	}

	public Background SetFixedPosition(bool fixedPosition)
	{
		data.fixedPosition = fixedPosition;
		return this;
	}

	public Background SetFollowCamera(bool followCamera)
	{
		data.followCamera = followCamera;
		return this;
	}

	public Background SetForeground(bool isForeground)
	{
		data.isForeground = isForeground;
		shaderRenderer.sortingLayerName = isForeground ? "Foreground" : "Background";
		return this;
	}

	public Background SetLayer(int layer)
	{
		gameObject.layer = layer;
		return this;
	}

	public Background SetBackgroundOrder(int order)
	{
		shaderRenderer.sortingOrder = order;
		return this;
	}

	public Background SetScale(float scale)
	{
		// Multiplies the stored scale, so repeated calls compound: calling with 2 and then with 3
		// gives 6 times the original.
		data.scale *= scale;
		transform.localScale = data.scale;
		return this;
	}

	public Background SetAlpha(float alpha)
	{
		SetAlphaWithoutCoroutine(alpha);
		return this;
	}

	public void SetAlphaWithoutCoroutine(float alpha)
	{
		sprite.color = sprite.color.WithAlpha(alpha);
	}

	public Background SetColor(Color color)
	{
		sprite.color = color;
		return this;
	}

	public void SetAnimation(string[] frames)
	{
		this.frames = frames;
	}

	public void PlayAnimation()
	{
		frameTime = 0f;
		ShowFrame(0);
	}

	private void ShowFrame(int frame)
	{
		// Skips the sprite lookup when the frame has not changed.
		if (frame != this.frame)
		{
			this.frame = frame;
			sprite.SetSprite(data.spriteCollectionData, frames[frame]);
		}
	}

	private void Update()
	{
		if (!updates)
		{
			return;
		}
		Material material = shaderRenderer.material;
		Vector2 offset = material.mainTextureOffset + data.velocity * Time.deltaTime;
		// Wrapping keeps the offset inside (-1, 1). C# % keeps the sign, so a negative velocity
		// gives negative offsets.
		material.mainTextureOffset = new Vector2(offset.x % 1f, offset.y % 1f);
		frameTime += fps * Time.deltaTime;
		if (data.followBeatType == FollowBeatType.HeadbobStyle)
		{
			// Example at fps 8: a beat lasting 0.5 s reaches frameTime 4, so with 3 frames the
			// last frame is held until the next beat.
			int beat = Mathf.FloorToInt(conductor.currentBeat);
			if (beat != lastBeat)
			{
				lastBeat = beat;
				frameTime = 0f;
			}
			ShowFrame(Mathf.Min((int)frameTime, frames.Length - 1));
		}
		else
		{
			// Loops through the frames, e.g. frameTime 5.7 with 4 frames shows frame 1.
			ShowFrame((int)frameTime % frames.Length);
		}
	}
}
