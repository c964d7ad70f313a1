/*
 * Caches shader property IDs in static fields so wave materials can be set by integer ID.
 * GetShaderPropertyIDs must run before the IDs are read, because until then the fields hold
 * default values.
 */
using UnityEngine;

public class RDWaveRenderer : MonoBehaviour
{
	public static int canvasWidthID;

	public static int sineWidthID;

	public static int sineHeightID;

	public static int triangleFrequencyID;

	public static int triangleOffsetID;

	public static int triangleOffsetLockID;

	public static void GetShaderPropertyIDs()
	{
		canvasWidthID = Shader.PropertyToID("_CanvasWidth");
		sineWidthID = Shader.PropertyToID("_SineWidth");
		sineHeightID = Shader.PropertyToID("_SineHeight");
		triangleFrequencyID = Shader.PropertyToID("_TriangleFrequency");
		triangleOffsetID = Shader.PropertyToID("_TriangleOffset");
		triangleOffsetLockID = Shader.PropertyToID("_TriangleOffsetLock");
	}
}
