/*
 * Projects a 3D room position onto a 2D screen with a pinhole camera. ApplyPerspective writes the
 * projected local position and scale onto a transform, and GetProjectedPosition runs the same math
 * backwards from a screen position and scale.
 */
using UnityEngine;

public class Perspective2DRoom : MonoBehaviour {
	[Header("Camera Transform")]
	public Vector3 cameraPosition = new Vector3 (0f, 40f, 0f);
	public Vector3 cameraRotation;
	public float 
		cameraFOV = 90f;

	/// <summary>
	/// Focal length in pixels: at the default 90° FOV, tan(45°) is 1, so unit equals 352.
	/// </summary>
	private float unit { get { return screenRes.x / Mathf.Tan(cameraFOV * Mathf.Deg2Rad / 2f); }}
	
	readonly Vector2 
		screenRes = new Vector2 (352, 198);
	Vector3 cameraOffset;
	Vector2 perspectiveOrigin;
	
	void Awake () {
		// With the default FOV, a point at z 0 sits 352 deep, so unit/z is 1 and the point keeps
		// its scale.
		cameraOffset = screenRes.x * Vector3.back;
		perspectiveOrigin = screenRes / 2f;
	}

	public bool ApplyPerspective (Transform tr, Vector3 position, Vector3 scale) {
		// get final position
		Vector3 finalPos = position - cameraPosition - cameraOffset;
		if (finalPos.z <= 0 || position.y < 0 || scale.x <= 0 || scale.y <= 0) { return false; }

		// calculate position
		float x = finalPos.x, z = finalPos.z;
		Vector3 finalScale = scale * (unit / z);
		if (finalScale.x > 800) { return false; }
		tr.localPosition = new Vector3(x * (unit / z), finalPos.y * (unit / z), -z / 35.2f) + (Vector3)perspectiveOrigin;

		// calculate scale
		tr.localScale = finalScale;
		
		return true;
	}

	public Vector3 GetProjectedPosition (Perspective2DSprite obj, Vector2 screenPosition, Vector2 screenScale) {
		screenPosition -= perspectiveOrigin;
		screenPosition += (Vector2)obj.spritePivot * screenScale;

		Vector3 pos;
		pos.z = obj.scale.x * unit / screenScale.x;
		pos.x = screenPosition.x * pos.z / unit;
		pos.y = screenPosition.y * pos.z / unit;

		return pos + cameraOffset + cameraPosition;
	}
}
