/*
 * Pushes the shader properties onto the renderer once they have changed since the last push.
 */
using UnityEngine;

public class RDModifyMaterial : MonoBehaviour {
	public RDShaderProperties shader;
	public Renderer shaderRenderer;

	[System.NonSerialized] public int lastFrameUpdatedGraphics = int.MinValue;
	
	void Awake () {
		shaderRenderer = GetComponent<Renderer>();
		shader = new RDShaderProperties();
	}

	private void LateUpdate () {
		// compare frames and update if needed
		if (lastFrameUpdatedGraphics < shader.frameChanged) {
			shader.SetPropertiesInRenderer (shaderRenderer);
			// Records this frame, so the push repeats only after frameChanged moves past it.
			lastFrameUpdatedGraphics = RDTime.currentFrame;
		}
	}
}
