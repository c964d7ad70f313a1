using System;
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
		throw new NotImplementedException("gap");
	}
}
