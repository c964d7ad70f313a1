/*
 * Adds extension methods that return a new vector with one component replaced; the original is not
 * changed, because vectors are value types.
 */
using UnityEngine;

public static class VectorExtensions
{
	/// <summary>
	/// For example, (1, 2).WithX(5) gives (5, 2).
	/// </summary>
	public static Vector2 WithX(this Vector2 vector, float x) => new Vector2(x, vector.y);

	public static Vector2 WithY(this Vector2 vector, float y) => new Vector2(vector.x, y);

	public static Vector3 WithX(this Vector3 vector, float x) => new Vector3(x, vector.y, vector.z);

	public static Vector3 WithY(this Vector3 vector, float y) => new Vector3(vector.x, y, vector.z);

	public static Vector3 WithZ(this Vector3 vector, float z) => new Vector3(vector.x, vector.y, z);
}
