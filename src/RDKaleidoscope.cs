/*
 * Controls a kaleidoscope made of particle systems viewed through a camera with a Mirror
 * component. Its setters change particle speed, emission, gravity and colors, and the mirror's
 * repeat, offset, roll and symmetry. Some of them tween over beat durations through the conductor.
 * Each frame it copies the room camera's background color and enabled state onto its own camera.
 */
using DG.Tweening;
using Kino;
using UnityEngine;

public class RDKaleidoscope : MonoBehaviour {
	public float speed;
	public ParticleSystem[] particleSystems;

	public float colorPowerA = 30;
	public float colorPowerB = 30;
	public Color colorA = new Color(1f, 0, 0.4f, 1);
	public Color colorB = new Color(0, 0.4f, 1, 1);

	private Material[] 		particleMats;
	private scrVolumeTracker volumeTracker;
	public Camera  kaleidoCam;
	private Mirror mirrorComp;
	
	private Tween offsetTween;
	private Tween rollTween;
	private Tween colorATween;
	private Tween colorBTween;
	public RDRoom room;

	void Awake() {
		mirrorComp = kaleidoCam.GetComponent<Mirror>();
		
		particleMats = new Material[particleSystems.Length];
		// Renderer.material gives each renderer its own material instance. Index i here matches
		// particleSystems[i] and the index that SetColor uses.
		for (int i = 0; i < particleSystems.Length; i++)
			particleMats[i] = particleSystems[i].GetComponent<Renderer>().material;
	}

	private void Update () {
		SetBgColor(room.camera.backgroundColor);
	}

	private void LateUpdate () {
		// Runs in LateUpdate, after every Update this frame, so it sees the room camera's final
		// enabled state.
		kaleidoCam.enabled = room.camera.enabled;
	}

	public void ToggleVolumeTracker(bool on) {
		// Any previous tracker is deleted first, so at most one stays active.
		if (volumeTracker != null) volumeTracker.Delete(1f);
		if (on) {
			volumeTracker = scrVolumeTracker.Add((float x) => {
				// Volume x scales the color tenfold, with alpha forced to 1, and also sets the
				// brightness. For example, x 0.05 gives half of colorA at brightness 1.5.
				Color colorA2 = (this.colorA * x * 10).WithAlpha(1);
				Color colorB2 = (this.colorB * x * 10).WithAlpha(1);
				SetColor(0, colorA2, x * this.colorPowerA);
				SetColor(1, colorB2, x * this.colorPowerB);
			}, 0.03f, 0.3f);
		}
	}

	public void SetColor(int index, Color color, float brightness = 1f) {
		// Indices past the cached materials are ignored.
		if (index >= particleMats.Length) return;
		
		Material particleMat = particleMats[index];
		particleMat.color = color;

		// Emission is the color times the brightness, with alpha left at 1.
		Color emission = new Color(color.r * brightness, color.g * brightness, color.b * brightness);
		particleMat.SetColor("_EmissionColor", emission);
	}

	public void SetColorA(Color color, float durationBeats, Ease ease) {
		// Kills the running tween without completing it, so the new tween starts from the current
		// color.
		colorATween?.Kill(false);

		float time = scrConductor.instance.DurationBeatsToTime(durationBeats);
		colorATween = DOTween.To(() => this.colorA, x => this.colorA = x, color, time).SetEase(ease).Done();
	}

	public void SetColorB(Color color, float durationBeats, Ease ease) {
		colorBTween?.Kill(false);

		float time = scrConductor.instance.DurationBeatsToTime(durationBeats);
		colorBTween = DOTween.To(() => this.colorB, x => this.colorB = x, color, time).SetEase(ease).Done();
	}

	public void SetSpeed(float speed) {
		this.speed = speed;

		foreach (ParticleSystem ps in particleSystems) {
			var velocityMod = ps.velocityOverLifetime;
			velocityMod.z = new ParticleSystem.MinMaxCurve(-speed);

			// The buffer has one spare slot. Live particles also get the new velocity, so the
			// change shows at once and not just for new particles.
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount + 1];
			int count = ps.GetParticles(particles);

			for (int i = 0; i < count; i++) {
				particles[i].velocity = new Vector3(0, 0, -speed);
			}

			ps.SetParticles(particles, count);
		}
	}

	public void SetEmissionRate(float rate = 100) {
		foreach (ParticleSystem ps in particleSystems) {
			var emissionRate = new ParticleSystem.MinMaxCurve(rate);
			var emission = ps.emission;
			emission.rateOverTime = emissionRate;
		}
	}

	public void SetGravity(float grav) {
		foreach (ParticleSystem ps in particleSystems) {
			var main = ps.main;
			main.gravityModifier = new ParticleSystem.MinMaxCurve(grav);
		}
	}

	public void SetSimulationSpeed(float speed) {
		foreach (ParticleSystem ps in particleSystems) {
			var main = ps.main;
			main.simulationSpeed = speed;
		}
	}

	public void EnableRotationOverLifetime(bool activ) {
		foreach (ParticleSystem ps in particleSystems) {
			var rotation = ps.rotationOverLifetime;
			rotation.enabled = activ;
		}
	}
	
	public void SetBgColor(Color color) {
		kaleidoCam.backgroundColor = color;
	}

	public void SetRepeat(int repeat) {
		mirrorComp._repeat = repeat;
	}

	public void SetOffset(float offset, float durationBeats, Ease ease) {
		offsetTween?.Kill(false);

		float time = scrConductor.instance.DurationBeatsToTime(durationBeats);
		offsetTween = DOTween.To(() => this.mirrorComp._offset, x => this.mirrorComp._offset = x, offset, time).SetEase(ease);
	}

	public void SetRoll(float roll, float durationBeats, Ease ease) {
		rollTween?.Kill(false);

		float time = scrConductor.instance.DurationBeatsToTime(durationBeats);
		rollTween = DOTween.To(() => this.mirrorComp._roll, x => this.mirrorComp._roll = x, roll, time).SetEase(ease);
	}

	public bool ToggleSymmetry(bool on) {
		// Returns the value just assigned.
		return mirrorComp._symmetry = on;
	}

	public void SyncSeed(RDKaleidoscope other) {
		// Assumes other has at least as many systems. Each system is cleared, given other's seed
		// and fast-forwarded to other's time, so both play in step.
		for (int i = 0; i < particleSystems.Length; i++) {
			var particleSystem = particleSystems[i];
			var other2 = other.particleSystems[i];
			other2.Pause();
			particleSystem.Pause();
			particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			particleSystem.randomSeed = other2.randomSeed;
			particleSystem.Simulate(other2.time, true);
			particleSystem.Play();
			other2.Play();
		}
	}
}
