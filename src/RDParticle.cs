/*
 * Moves a particle along x at speed times its owning system's speedMultiplier and spins it at
 * angularSpeed each frame. It dies after lifetime seconds or, when diesWhenPassingScreen is set,
 * once it has moved past the screen edge it is heading toward. Setup must run before the first
 * Update, because Update reads mSystem.
 */
using UnityEngine;

public class RDParticle : Entity {
	public RDParticleSystem mSystem;

	public float startingTime;
	public float lifetime;

	public bool diesWhenPassingScreen;
	public bool isDead;

	public float speed;	

	float mTimeElapsed;
	public float angularSpeed;

	public void Setup(string animSheetName, RDParticleSystem system) {
		if (!string.IsNullOrEmpty(animSheetName)) {
			tk2dSpriteAnimation library = Resources.Load(animSheetName, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
			animator.Library = library;
		}

		mSystem = system;
	}

	void Start() {
		isDead = false;
		startingTime = Time.timeSinceLevelLoad;
	}

	void Update() {
		x += Time.deltaTime * speed * mSystem.speedMultiplier;

		mTimeElapsed += Time.deltaTime;
		// Screen-exit particles ignore lifetime entirely; the two death rules never combine.
		if (diesWhenPassingScreen) {
			HasPassedScreen();
		}
		else if (mTimeElapsed > lifetime) {
			Kill();
		}

		transform.Rotate(Vector3.forward * (angularSpeed * Time.deltaTime));
	}

	void HasPassedScreen() {
		if (speed > 0) {
			// Moving right, it dies once its local x is more than a sprite width past the screen
			// width; moving left or standing still, once it is a sprite width left of zero.
			if (transform.localPosition.x > Vfx.RDWidth + sprite.width) {
				Kill();
			}
		}
		else {
			if (transform.localPosition.x < -sprite.width) {
				Kill();
			}
		}
	}

	/// <summary>
	/// Removing itself from the system's particle list before destroying the object keeps the
	/// system from holding a destroyed particle.
	/// </summary>
	public void Kill() {
		isDead = true;
		gameObject.SetActive(false);
		mSystem.mParticles.Remove(this);
		Destroy(gameObject);
	}

	public void SetColor(Color color) {
		shaderDataSource = this;
		shaderData.overlayColor = color;
	}

    public string spriteName {
        set {
            GetComponent<tk2dSprite>().SetSprite(Vfx.scLevelElements, value);
        }
    }
}
