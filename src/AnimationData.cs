/*
 * A serializable pair of a tween's duration and its DOTween Ease curve.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct AnimationData
{
	public float duration;

	public Ease ease;
}
