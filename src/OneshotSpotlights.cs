using DG.Tweening;
using UnityEngine;

/// <summary>
/// The two lights of a oneshot cue: "get" lights the first, "set" the second, "go" puts both out, "ready" flashes them.
/// </summary>
public class OneshotSpotlights : MonoBehaviour
{
	public GameObject first;
	public GameObject second;

	private void Awake()
	{
		Hide();
	}

	public void Show(int index, bool fromTop = false)
	{
		(index == 0 ? first : second).SetActive(true);
	}

	public void Hide(bool fromTop = false)
	{
		first.SetActive(false);
		second.SetActive(false);
	}

	public void Flash(bool fromTop)
	{
		Show(0, fromTop);
		Show(1, fromTop);
		DOVirtual.DelayedCall(0.1f, () => Hide(fromTop), false);
	}

	/// <summary>
	/// Scales the lights with the dancing window's scale, as its camera's view is scaled, so they keep their place on it.
	/// </summary>
	public void Layout(int windowIndex)
	{
		scnGame game = scnGame.instance;
		Vector2 scale = game.windowDancing ? game.windowChoreographer.dancers[windowIndex].windowScale : Vector2.one;
		transform.localScale = new Vector3(scale.x, scale.y, 1f);
	}
}
