/*
 * Shakes the transform by a random whole-number offset each LateUpdate, for a number of frames or
 * for a duration. Each frame first takes back the previous offset, so the object always returns to
 * where it was between shakes.
 */
using UnityEngine;

public class scrThingShake : MonoBehaviour
{
	private Vector3 offset;

	private int jittersLeft;

	private float timeLeft;

	private int amountX;

	private int amountY;

	public void activateThingJitter(int jitterCount, int jitterAmount)
	{
		jittersLeft = jitterCount;
		amountX = amountY = jitterAmount;
	}

	public void activateThingJitter(float duration, int amountX, int amountY)
	{
		timeLeft = duration;
		this.amountX = amountX;
		this.amountY = amountY;
	}

	public void StopShake()
	{
		jittersLeft = 0;
		timeLeft = 0f;
		// Takes the current offset back at once, instead of waiting for the next LateUpdate.
		transform.localPosition -= offset;
		offset = Vector3.zero;
	}

	private void LateUpdate()
	{
		transform.localPosition -= offset;
		offset = Vector3.zero;
		// The shake continues while either counter is left, and both counters go down every frame.
		if (jittersLeft > 0 || timeLeft > 0f)
		{
			jittersLeft--;
			timeLeft -= Time.deltaTime;
			// The integer Random.Range excludes its maximum, so the +1 includes the full amount;
			// an amount of 2 gives -2 to 2.
			offset = new Vector3(Random.Range(-amountX, amountX + 1), Random.Range(-amountY, amountY + 1), 0f);
			transform.localPosition += offset;
		}
	}
}
