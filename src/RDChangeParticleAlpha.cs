/*
 * Copies the current opacity into the particle material's _Opacity every frame.
 */
using RDLevelEditor;
using UnityEngine;

public class RDChangeParticleAlpha : RDBase {
	public RowEntity rowEntity;
	public Renderer particleRenderer;
	
	private void Update () {
		// Uses the row's data while a level is loaded, otherwise the global data.
		RDShaderProperties shader = game.currentLevel.data != null
			? rowEntity.shaderData
			: scrVfxControl.instance.globalShaderData;

		SetAlpha(shader.opacity);
	}

	void SetAlpha(float alpha) {
		particleRenderer.material.SetFloat("_Opacity", alpha);		
	}
}
