/*
 * Copies the overlay color, darkened by the black amount, into the particle material each frame.
 */
using RDLevelEditor;
using UnityEngine;

public class RDChangeParticleColor : RDBase {
	public RowEntity rowEntity;
	public Renderer particleRenderer;
	
	private void Update () {
		RDShaderProperties shader = game.currentLevel.data != null
			? rowEntity.shaderData
			: scrVfxControl.instance.globalShaderData;

		// For example, black 0.5 turns overlay RGB (1, 0.2, 0.4) into (0.5, 0.1, 0.2).
		Color overlayColor = Color.Lerp(shader.overlayColor, Color.black, shader.black);
		
		SetOverlayColor(overlayColor);
	}
	
	void SetOverlayColor(Color color) {
		particleRenderer.material.SetColor("_ColorOverlay", color);		
	}
}
