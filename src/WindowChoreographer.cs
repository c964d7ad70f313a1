using System.Collections.Generic;
using UnityEngine;

public class WindowChoreographer : MonoBehaviour
{
	public static UnityPlayerWindow playerWindow;

	public List<WindowDancer> dancers = new List<WindowDancer>();

	public int[] zOrder;

	// The area the windows dance in: here the game's own screen, where the windows are drawn (the simulated desktop).
	public virtual Vector2Int DanceArea => new Vector2Int(Screen.width, Screen.height);

	public void Setup(int windowCount)
	{
		zOrder = new int[windowCount];
		for (int i = 0; i < windowCount; i++)
		{
			dancers.Add(new WindowDancer { window = new Window(i) });
			zOrder[i] = i;
			if (!(this is RealWindowChoreographer))
			{
				dancers[i].window.osWindow.transform.SetParent(scnGame.instance.simulateWD.transform, false);
			}
		}
		dancers[0].window.shouldRenderUI = true;
		Update();
	}

	// The monitor fits a window at twice the base scale, so the largest window a level can ask for stays on screen.
	public int GetWindowScaleForDancing()
	{
		Vector2Int monitor = DanceArea;
		return Mathf.Max(1, Mathf.Min(monitor.x / (scrVfxControl.CanvasWidth * 2), monitor.y / (scrVfxControl.CanvasHeight * 2)));
	}

	public void Cancel()
	{
		foreach (WindowDancer dancer in dancers)
		{
			Destroy(dancer.window.osWindow.gameObject);
		}
		dancers.Clear();
		scnGame.instance.windowDancing = false;
	}

	public void SetWindowContentToRoom(int window, int room)
	{
		dancers[window].roomIndex = room;
	}

	// The first window of zOrder is on top: it gets the highest order.
	private void Update()
	{
		for (int i = 0; i < zOrder?.Length; i++)
		{
			if (zOrder[i] < dancers.Count)
				dancers[zOrder[i]].window.osWindow.order = zOrder.Length - i;
		}
		foreach (WindowDancer dancer in dancers)
		{
			dancer.UpdatePreset();
		}
	}
}
