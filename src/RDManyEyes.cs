/*
 * Setup creates 120 eyes from one of two prefabs and gives each a base position on a 20 × 6 grid
 * centred on the object. Every frame, Update shifts all base positions by the same scroll vector
 * and wraps each result into the grid's width and height, so an eye leaving one edge comes back at
 * the other. Setup must have filled eyes before Update runs.
 */
using System;
using UnityEngine;

/// <summary>
/// A wall of eyes, 20 to a row, scrolled along scrollAngle by scrollAmount and wrapped around the wall's size.
/// </summary>
public class RDManyEyes : MonoBehaviour
{
	private const int Columns = 20;
	private const int Rows = 6;
	private static readonly Vector2 Spacing = new Vector2(30f, 36f);

	public GameObject eyePrefab;

	public GameObject eyeSmallPrefab;

	public EdegaEye[] eyes;

	public float scrollAngle;

	public float scrollAmount;

	public void Setup(bool small)
	{
		eyes = new EdegaEye[Columns * Rows];
		for (int i = 0; i < eyes.Length; i++)
		{
			EdegaEye eye = Instantiate(small ? eyeSmallPrefab : eyePrefab, transform).GetComponent<EdegaEye>();
			eye.gameObject.SetActive(true);
			eye.name = "eye" + i;
			// Integer division gives the row and the modulo gives the column. Example: i = 25 is
			// column 5, row 1, so it sits at ((5 − 10) × 30, (1 − 3) × 36) = (−150, −72).
			eye.position = new Vector3((i % Columns - Columns / 2f) * Spacing.x, (i / Columns - Rows / 2f) * Spacing.y);
			eyes[i] = eye;
		}
	}

	private void Update()
	{
		float angle = scrollAngle * Mathf.Deg2Rad;
		// scrollAmount is a total displacement from the base positions, not a speed per frame;
		// holding it constant leaves the eyes still.
		Vector3 scroll = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * scrollAmount;
		Vector2 size = new Vector2(Columns * Spacing.x, Rows * Spacing.y);
		foreach (EdegaEye eye in eyes)
		{
			Vector3 p = eye.position + scroll;
			eye.transform.localPosition = new Vector3(Wrap(p.x, size.x), Wrap(p.y, size.y), p.z);
		}
	}

	private static float Wrap(float value, float size)
	{
		// Maps value into [−size/2, size/2). Example with the grid width of 600: 320 gives
		// floor(1.03) = 1, so it becomes 320 − 600 = −280.
		return value - size * Mathf.Floor(value / size + 0.5f);
	}
}
