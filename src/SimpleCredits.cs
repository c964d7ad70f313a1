/*
 * Steps through credit images, one per player press with a hammer sound, and sets finished when a
 * press arrives on the last image; Rewind restarts from the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleCredits : RDBase {
	public int index;
	public bool finished;
	public Sprite[] sprites;
	public Image image;

	public void Rewind() {
		index = 0;
		// Requires at least one sprite, since index 0 is read directly.
		image.sprite = sprites[0];
		finished = false;
	}

	void Update() {
		if (RDInput.anyPlayerPress) {
			if (index < sprites.Length - 1) {
				index++;
				image.sprite = sprites[index];
				scrConductor.PlayImmediately("sndHammer", 1f, RDUtils.GetMixerGroup("MainMenu"), 1f, 0f, false, false);
			}
			else {
				finished = true;
			}
		}
	}
}
