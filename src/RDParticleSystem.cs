/*
 * Spawns particles in Update while streaming, or in bursts through SpawnParticles. Both paths go
 * through SpawnParticle, which sizes, places, speeds up and sorts each particle from the public
 * ranges and flags. Awake sets defaults, Setup fixes the sprite, speed, parallax and room, and
 * StartStream and StopStream switch streaming.
 */
using UnityEngine;
using System.Collections.Generic;
using RDLevelEditor;

/// <summary>
/// Spawns sprite particles that drift across a room camera, either as a timed stream or in bursts,
/// and keeps every spawned particle in mParticles until it dies, so they can be killed together.
/// </summary>
public class RDParticleSystem : RDBase {
	private void Awake() {
		mParticles = new List<RDParticle>();

		durationBetweenSpawns = 0.5f;
		sortingLayer 		  = RDSortingLayer.BackgroundParticles.ToString();
		sortingOrder 		  = 11;
		sortingOrderFollowsScale = true;

		diesWhenPassingScreen = true;
		particleLifetime	  = 5;
		speedMultiplier 	  = 1;

		startAngle 			  = new Range(0, 360);
		alpha 				  = 1;
	}

	private void Update() {
		// A nonzero remaining count turns streaming back on every frame, which is why StopStream
		// zeroes it.
		if (streamSpawnCount > 0) isStreaming = true;

		if (isStreaming) {
			mTimeElapsed += Time.deltaTime * speedMultiplier;

			// The floor keeps a zero or negative interval from dividing by zero.
			float maxValue = Mathf.Max(.001f, durationBetweenSpawns);
			
			// At most one particle spawns per frame. For example, interval 0.5 spawns after 0.5 s,
			// then after 1.0 s. Burst particles also raise mParticlesSpawned, which delays the
			// stream.
			if (mTimeElapsed / maxValue > mParticlesSpawned + 1) {
				SpawnParticle();

				// A count of zero streams without limit; otherwise, reaching zero ends the stream.
				if (streamSpawnCount != 0) {
					streamSpawnCount--;

					if (streamSpawnCount == 0)
						isStreaming = false;
				}
			}
		}
	}

	void OnGUI() {}

	public void SpawnParticles(int numberOfParticles) {
		for (int i = 0; i < numberOfParticles; i++)
			SpawnParticle();
	}

	void SpawnParticle() {
		RDParticle newParticle = Instantiate(particlePrefab).GetComponent<RDParticle>();

		newParticle.Setup(mAnimationSheetName, this);
		if (mSpriteName != null) newParticle.spriteName = mSpriteName;
		newParticle.gameObject.name = mSpriteName;
		newParticle.transform.parent = this.transform;

		float scaleValue 					= scale.RandomValue();
		newParticle.sprite.scale 			= new Vector3(scaleValue, scaleValue, scaleValue);
		// Starts half a sprite width off the left edge. z is minus the scale, so larger particles
		// get a lower z.
		newParticle.transform.localPosition = new Vector3(-newParticle.sprite.width * .5f, yPosition.RandomValue(), -scaleValue);
		if (startFromRight) {
			newParticle.transform.localPosition = new Vector3(Vfx.RDWidth + newParticle.sprite.width * .5f, yPosition.RandomValue(), -scaleValue);
		}

		newParticle.angularSpeed = angularSpeed.RandomValue();
		newParticle.transform.Rotate(Vector3.forward * startAngle.RandomValue());

		// Parallax speed grows with scale. For example, base 50, power 2.5 and scale 2 give about
		// 283.
		newParticle.speed 	  = (parallax ? baseSpeed * Mathf.Pow(scaleValue, parallaxPower) : baseSpeed);
		// Particles that start on the right move left.
		if (startFromRight) newParticle.speed *= -1;

		newParticle.GetComponent<MeshRenderer>().sortingLayerName = sortingLayer;
		// Negative sorting takes priority over scale-based sorting, which takes priority over the
		// fixed order. For example, scale 1.5 sorts at 1500.
		if (negativeSortingOrder) newParticle.sprite.SortingOrder = -Mathf.FloorToInt(scaleValue * 1000f);
		else if (sortingOrderFollowsScale) newParticle.sprite.SortingOrder =  Mathf.FloorToInt(scaleValue * 1000f);
		else newParticle.sprite.SortingOrder = sortingOrder;
		
		newParticle.diesWhenPassingScreen = diesWhenPassingScreen;
		newParticle.lifetime 			  = particleLifetime;

		if (mAnimationName != null)
			newParticle.animator.Play(mAnimationName, true);
		
		if (alpha != 1f) newParticle.sprite.color	 = newParticle.sprite.color.WithAlpha(alpha);
		
		// Random colors replace the tint but keep the chosen alpha.
		if (randomColors) {
			Color rand = Vfx.GetRandomColor();
			newParticle.SetColor(rand);
			newParticle.sprite.color = rand.WithAlpha(alpha);
		}

		if (!tintVertexes) newParticle.LateUpdate();
		newParticle.isTintable = false;
		mParticles.Add(newParticle);

		mParticlesSpawned++;
	}

	/// <summary>
	/// Returns this so calls can chain. Places the system at the room camera's left edge at z 100,
	/// spawning across the camera's full height at scale 1 to 2.
	/// </summary>
	public RDParticleSystem Setup(string spriteName, int room, string animationSheet = null, string animationName = null, float baseSpeed = 50f) {
		mSpriteName 		 = spriteName;
		mAnimationName 		 = animationName;
		mAnimationSheetName  = animationSheet;
		this.baseSpeed 		 = baseSpeed;
		this.parallax 		 = true;
		this.parallaxPower 	 = 2.5f;

		roomCamera 					  = Vfx.rooms[room].camera;
		transform.parent              = roomCamera.transform;

		Vector2 floatScreenRes 	 = RDUtils.RDFullNativeResolution(roomCamera);
		this.yPosition 			 = new Range(-floatScreenRes.y * 0.5f, floatScreenRes.y * 0.5f);
		this.scale 				 = new Range(1f, 2f);
		transform.localPosition  = new Vector3(-floatScreenRes.x * 0.5f, 0, 100);

		return this;
	}

	/// <summary>
	/// A value of -1 keeps the current interval, and count 0 streams until StopStream.
	/// </summary>
	public void StartStream(float durationBetweenSpawns = -1f, int count = 0) {
		isStreaming = true;
		if (durationBetweenSpawns != -1f) this.durationBetweenSpawns = durationBetweenSpawns;
		streamSpawnCount = count;
	}

	public void StopStream() {
		streamSpawnCount = 0;
		isStreaming = false;
	}

	public void KillAllParticles() {
		// Iterates a copy, so the loop stays valid if Kill changes mParticles.
		foreach (RDParticle particle in mParticles.ToArray()) particle.Kill();
	}

	public RDParticle particlePrefab;
	public string spriteName;
	public string animationName;
	public float durationBetweenSpawns;

	public bool isStreaming;
	/// <summary>
	/// Remaining spawns in the current stream; 0 means unlimited.
	/// </summary>
	public float streamSpawnCount;

	public float particleLifetime;
	public bool diesWhenPassingScreen;
	public float baseSpeed;
	public float speedMultiplier;
	public bool parallax;
	public float parallaxPower;
	public Range yPosition;
	public Range scale;
	public Range angularSpeed;
	public Range startAngle;
	public string sortingLayer;
	public int sortingOrder;
	public bool startFromRight;
	public float alpha;
	public bool randomColors;
	public bool tintVertexes;
	public bool sortingOrderFollowsScale;
	public bool negativeSortingOrder;

	Camera          roomCamera;
	int             mParticlesSpawned;
	float           mTimeElapsed;
	string          mSpriteName;
	string          mAnimationName;
	string          mAnimationSheetName;

	public List<RDParticle> mParticles;
}
