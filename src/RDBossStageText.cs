using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The banner naming the boss stage and phase; hidden until played, it hides itself after three seconds over speed.
/// </summary>
public class RDBossStageText : MonoBehaviour
{
	public TextMesh text;

	private void Awake()
	{
		gameObject.SetActive(false);
	}

	public void Play(int stage, int phase, float speed = 1f)
	{
		text.text = RDString.Get("bossStage").Replace("[stage]", stage.ToString()).Replace("[phase]", phase.ToString());
		Debug.Log($"Boss stage text: {text.text}");
		DOVirtual.DelayedCall(3f / speed, () => gameObject.SetActive(false), false);
	}
}
