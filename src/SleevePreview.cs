/*
 * Previews an arm skin by tinting the hand, nails, palm and sleeve images and feeding an optional
 * drawing texture into the sleeve material. The palm takes the skin colour lightened by
 * palmLightness.
 */
using UnityEngine;
using UnityEngine.UI;

public class SleevePreview : RDBase {
	public Image sleeve;
	public RawImage hand;
	public RawImage nails;
	public RawImage palm;

	void Awake() {
		// A per-instance material copy keeps texture and tint changes from reaching other Images
		// that share the asset.
		sleeve.material = new Material(sleeve.material);
	}

	public void SetArmSkin(ArmSkin armSkin) {
		// With no drawing, the sleeve keeps whatever texture it had before.
		if (armSkin.drawing != null) {
			SetTexture(armSkin.drawing);
		}
		SetHandColor(armSkin.skinColor);
		SetSleeveColor(armSkin.sleeveColor);
		SetNailsColor(armSkin.nailsColor);
		SetPalmColor(RDUtils.WithLightnessBoost(armSkin.skinColor, armSkin.palmLightness));
	}

	public void SetTexture(Texture texture) {
		// Point filtering keeps drawn pixels crisp; it is set on the texture itself, so other
		// users of it see the change too.
		texture.filterMode = FilterMode.Point;
		sleeve.material.SetTexture("_Drawing", texture);
		sleeve.material.SetColor("_TintColor", Color.white);
	}

	public void SetHandColor(Color color) {
		hand.color = color;
	}

	public void SetSleeveColor(Color color) {
		sleeve.color = color;
	}

	public void SetNailsColor(Color color) {
		nails.color = color;
	}

	public void SetPalmColor(Color color) {
		palm.color = color;
	}
}
