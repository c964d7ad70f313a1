using System;
using UnityEngine;

public class Background : Entity
{
	public BackgroundData data;
	public float fps;
	public bool updates = true;

	public Background SetData(BackgroundData data)
	{
		this.data = data;
		return this;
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
		return this;
	}

	public Background SetLayer(int layer)
	{
		gameObject.layer = layer;
		return this;
	}

	public Background SetBackgroundOrder(int order)
	{
		throw new NotImplementedException("gap");
	}

	public Background SetScale(float scale)
	{
		throw new NotImplementedException("gap");
	}

	public Background SetAlpha(float alpha)
	{
		throw new NotImplementedException("gap");
	}

	public void SetAlphaWithoutCoroutine(float alpha)
	{
		throw new NotImplementedException("gap");
	}

	public Background SetColor(Color color)
	{
		throw new NotImplementedException("gap");
	}

	public void SetAnimation(string[] frames)
	{
		throw new NotImplementedException("gap");
	}

	public void PlayAnimation()
	{
		throw new NotImplementedException("gap");
	}
}
