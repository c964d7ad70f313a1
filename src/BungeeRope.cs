/*
 * Bobs the rope forever between local y -2 and 2 on a one-second sine yoyo, and starts the
 * spotlight controller once on wake.
 */
using DG.Tweening;
using UnityEngine;

public class BungeeRope : RDBase
{
	public SubdivisionSpotlightController lightsController;

	public Transform rope;

	void Awake()
	{
		rope.localPosition = Vector2.down * 2f;
		rope.DOLocalMoveY(2f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

		lightsController.Init(null);
		lightsController.DoSubdiv(0, 0f, 1);
	}
}
