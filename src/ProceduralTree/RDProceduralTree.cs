/*
 * Holds tuning values for a procedural tree effect, together with its own seeded random generator
 * and the renderer that shows it.
 */
using UnityEngine;

namespace ProceduralTree
{
	public class RDProceduralTree : MonoBehaviour
	{
		public int branchesPerIteration;

		public int branchesPerDivision;

		public float iterationsPerSecond;

		public float thickness;

		public float targetLength;

		public float maxDeviation;

		public float angle;

		public float camAngle;

		public float camDistance;

		public float camDegreesPerSecond;

		public float camSpeed;

		public float pulseIntensity;

		public float pulseRate;

		public float pulseWavelength;

		public float pulsePhase;

		public Color pulseColor;

		public Color restColor;

		public Renderer display;

		public System.Random rng;

		public void InitRNG(int seed)
		{
			// The same seed always gives the same sequence of numbers, so a tree can be
			// reproduced.
			rng = new System.Random(seed);
		}

		public void InitRenderTexture()
		{
			// Gives the display material a fresh texture sized to the render width and height.
			// Reading Renderer.material makes a per-renderer copy of the material.
			display.material.mainTexture = new Texture2D(RDBase.Vfx.RDWidthInt, RDBase.Vfx.RDHeightInt);
		}
	}
}
