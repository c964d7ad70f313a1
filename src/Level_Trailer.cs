/*
 * Scripts a trailer level by bar number. preactions rebuilds room 1's render texture at bar 34.
 * actions show and then hide boss HP between bars 26 and 28 and toggle infinite zoom during bar
 * 40, while OnHit damages the boss only in bars 24 to 27. The public helpers tween rooftop layers,
 * switch room 1's baseball voxel display and particle speed, and flip two-player mode.
 */
using System;
using System.Collections;
using RDLevelEditor;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level_Trailer : LevelBase
{
	public Level_Trailer(RDLevelData data): base(data) {}

	public BeatOneshot lastOneshot;

	public override IEnumerator LoadBigAssets()
	{
		yield return null;
	}

	public override void preactions() {
		if (conductor.barNumber == 34) {
			// Scale 0 is used when the level asks for full-resolution render textures, otherwise
			// the shared room scale. The old texture is released and destroyed before the new one
			// is wired into the camera and quad material.
			int rtScale = game.currentLevel.fullResolutionRenderTextures ? 0 : GC.RoomRenderTextureScale;
			room1.renderTexture.Release();
			UnityEngine.Object.Destroy(room1.renderTexture);
			var rt = RDClass.Vfx.CreateRenderTexture(rtScale, "Debug", 24);
			room1.renderTexture = rt;
			room1.camera.targetTexture = rt;
			room1.quadMaterial.mainTexture = rt;
		}
	}

	public override void actions()
	{
		if (conductor.barNumber == 26)
		{
			game.hpController.Show();
			// Boss max HP equals the level's hit count; flash texts 0, 1 and 3 are shrunk to size
			// 0, and text 2 is left alone.
			game.hpController.bossHP.SetMaxHP(CountHits());
			SetUpFlashMarginFeedback(RowType.Oneshot, 1f, false);
			scrVfxControl.instance.flashText[0].fontSize = 0;
			scrVfxControl.instance.flashText[1].fontSize = 0;
			scrVfxControl.instance.flashText[3].fontSize = 0;
		}

		if (conductor.barNumber == 27)
		{
			game.currentLevel.flashTextEnabled = false;
		}

		if (conductor.barNumber == 28) {
			game.hpController.player1HP.gameObject.SetActive(false);
			game.hpController.player2HP.gameObject.SetActive(false);
			game.hpController.bossHP.gameObject.SetActive(false);
		}

		if (conductor.barNumber == 40)
		{
			// The first callback turns on infinite zoom, its HUD layer and the player 1 and boss
			// HP bars; the second, at beat argument 2, undoes all of it.
			scrExecuteOnCertainBeat.Add(delegate {
				RDClass.Vfx.infiniteZoom = true;
				RDClass.Vfx.hudCamera.cullingMask = LayerMask.GetMask("GameHUD", "Effects", "InfiniteZoom");
				game.hpController.player1HP.gameObject.SetActive(true);
				game.hpController.bossHP.gameObject.SetActive(true);
			}, 1f);

			scrExecuteOnCertainBeat.Add(delegate {
				RDClass.Vfx.infiniteZoom = false;
				RDClass.Vfx.hudCamera.cullingMask = LayerMask.GetMask("GameHUD", "Effects");
				game.hpController.player1HP.gameObject.SetActive(false);
				game.hpController.bossHP.gameObject.SetActive(false);
			}, 2f);
		}
	}

	public override void OnHit(HitType hitType, Beat beat = null)
	{
		if (conductor.barNumber >= 24 && conductor.barNumber < 28) {
			game.hpController.bossHP.DealDamage(hitType);
		}
	}

	public void MoveSky(int room, float y, float durBeats, string easeStr)
	{
		// Beats are converted to seconds from the current beat, and the ease name must match an
		// Ease member or Enum.Parse throws.
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durBeats);
		Ease ease = Enum.Parse<Ease>(easeStr);
		game.rooms[room].rooftop.GetComponent<RDRooftop>().TweenSky(y, dur, ease);
	}

	public void MoveSkyscrapers(int room, float y, float durBeats, string easeStr)
	{
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durBeats);
		Ease ease = Enum.Parse<Ease>(easeStr);
		game.rooms[room].rooftop.GetComponent<RDRooftop>().TweenSkyscraper(y, dur, ease);
	}

	public void MoveRooftop(int room, float y, float durBeats, string easeStr)
	{
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durBeats);
		Ease ease = Enum.Parse<Ease>(easeStr);
		game.rooms[room].rooftop.GetComponent<RDRooftop>().TweenRoof(y, dur, ease);
	}

	bool ballInited = false;
	float fallingBaseballsBaseSpd = -1f;
	public void ToggleBaseball(bool on)
	{
		var targetRoom = room1;
		targetRoom.rotatingVoxelMode = on;
		if (on)
		{
			targetRoom.voxelObj.baseball.SetActive(true);
			targetRoom.voxelObj.SetFallingBaseballs(false);
			targetRoom.voxelObj.SetVoxelMode(RotatingVoxelMode.Baseball);
		}
		// The volume tracker is registered only once. It scales the baseball from its starting
		// pivot scale by the tracked value s, and only while the voxel object is active.
		if (!ballInited)
		{
			var startScale = targetRoom.voxelObj.baseballPivot.localScale;
			scrVolumeTracker.Add(new scrVolumeTracker.RDSetter<float>(delegate(float s) {
				if (targetRoom.voxelObj.gameObject.activeSelf)
				{
					targetRoom.voxelObj.baseball.transform.localScale = startScale * s;
				}
			}), 1.5f, 2.5f);
			ballInited = true;
		}
	}
	public void ToggleFallingBaseballs(bool on)
	{
		var targetRoom = room1;
		targetRoom.rotatingVoxelMode = on;
		if (on)
		{
			targetRoom.voxelObj.baseball.SetActive(false);
			targetRoom.voxelObj.SetFallingBaseballs(true);
		}
	}
	public void SetFallingBaseballsSpeed(float spdPercent)
	{
		var fallingBaseballs = room1.voxelObj.fallingBaseballs;
		var main = fallingBaseballs.GetComponent<ParticleSystem>().main;
		// -1 means the base speed has not been read yet, so the first call caches it. Example:
		// base 2 with spdPercent 50 gives 1.
		if (fallingBaseballsBaseSpd == -1f) fallingBaseballsBaseSpd = main.simulationSpeed;
		main.simulationSpeed = fallingBaseballsBaseSpd * (spdPercent / 100f);
	}

	public void TriggerTwoPlayer()
	{
		GC.twoPlayerMode = !GC.twoPlayerMode;
		if (game != null) game.EnsureSwitchPlayersState();
		if (game != null) game.OnChangedPlayerMode();
	}
}
