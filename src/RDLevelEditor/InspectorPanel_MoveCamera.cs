/*
 * Adds a debug-only shortcut to the camera-move inspector. With debug settings on or in a dev
 * build, pressing Space flips the event's realMovement flag and saves it.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanel_MoveCamera : InspectorPanel
	{
		private LevelEvent_MoveCamera moveCamera => this.currentLevelEvent as LevelEvent_MoveCamera;

		private void Update()
		{
			if (RDEditorBase.debugSettings.Debug || RDBase.isDev)
			{
				if (Input.GetKeyDown(KeyCode.Space))
				{
					this.moveCamera.realMovement = !this.moveCamera.realMovement;
					this.moveCamera.SaveData();
					// The sound is picked from the new value, so the "on" click plays when real
					// movement has just been turned on.
					base.LevelEditorPlaySound(this.moveCamera.realMovement ? "sndButtonClickOn" : "sndButtonClick", "LevelEditorParent", 1f, 1f, 0f);
				}
			}
		}
	}
}
