using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The status sign: shows a line of text, for a duration in seconds when one is given.
/// </summary>
public class LEDSign : MonoBehaviour
{
	public static string status;
	public static bool showMarginError;

	public Text text;

	Tween hide;

	public void Show(string key, bool localize)
	{
		SetStatusText(localize ? RDString.Get(key) : key, key, 0f, false);
	}

	public void SetStatusText(string text, string key, float duration, bool narrate)
	{
		status = text;
		this.text.text = text;
		hide?.Kill();
		if (duration > 0f)
		{
			hide = DOVirtual.DelayedCall(duration, () => status = this.text.text = "", false);
		}
		if (narrate)
		{
			Narration.Say(text, NarrationCategory.Notification);
		}
	}
}
