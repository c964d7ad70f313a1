/*
 * A left and right option picker: left and right presses cycle through options with wrap-around,
 * and any other press reports currentOption through optionSelected. Each change redraws the
 * TextMesh as the option between green arrow brackets, looking up options that contain a dot as
 * localisation keys and switching font and size for non-Latin text.
 */
using System;
using UnityEngine;

public class TextSwitch : RDBase {
	public delegate void OptionSelected(int option);

	public int currentOption;
	public string[] options;
	public OptionSelected optionSelected;

	TextMesh textMesh;

	void Start() {
		textMesh = GetComponent<TextMesh>();

        RDStringToUIText.Apply(textMesh, true);

        UpdateText();
	}

	void Update() {
		// Left and right are checked before the generic press so that stepping never also fires
		// the selection callback.
		if (RDInput.leftPress) {
			LeftAction();
		}
		else if (RDInput.rightPress) {
			RightAction();
		}
		else if (RDInput.anyPlayerPress) {
			if (optionSelected != null) {
				optionSelected(currentOption);
			}
		}
	}

	public void LeftAction() {
		UpdateOption(-1);
	}

	public void RightAction() {
		UpdateOption(1);
	}

	void UpdateOption(int direction) {		
		currentOption = currentOption + direction;
		// Wraps both ways: right past the last option goes to 0, left from 0 goes to the last.
		if (currentOption == options.Length) {
			currentOption = 0;
		}
		if (currentOption == -1) {
			currentOption = options.Length - 1;
		}
		// In the expo menu any change clears the start-afresh choice; only changes made by a left
		// or right press this frame play the cursor sound and restore the default tip.
		if (scnBase.instance is scnExpoMenu) {
			scnExpoMenu menu = scnBase.instance as scnExpoMenu;
			menu.startAfreshSelected = false;

			if (RDInput.leftPress || RDInput.rightPress) {
				scrConductor.PlayImmediatelyIgnoringTimeScale("sndPagerCursorMove", 1f, RDUtils.GetMixerGroup("InterfaceSoundsParent"), 1f, 0f);
				menu.introMenu.tip.text = menu.defaultInstructions;
			}
		}

		UpdateText();
	}

	public void UpdateText() {
		string option = options[currentOption];
		string full = option.Contains(".") ? RDString.Get(option) : option;
		string space = " ";

		textMesh.font = RDString.GetAppropiateFontForString(full);
		// Any font other than the Latin one is replaced by the traditional Chinese pack, spaced
		// with an ideographic space and sized for it.
		if (textMesh.font != RDConstants.data.latinFontPack.font) {
			textMesh.font = RDConstants.data.chineseTradFontPack.font;
			printe("this is happening! " + textMesh.font.name);
			space = "　";
			textMesh.fontSize = 40;
			int multiplier = 10;
			textMesh.characterSize = 0.2f * multiplier;
		}
		else {
			textMesh.characterSize = 15;
		}

		// The renderer must use the chosen font's material, or glyphs are drawn from the wrong
		// font texture.
		GetComponent<Renderer>().material = textMesh.font.material;

		// For option Play with the Latin font this gives "< Play >" with both arrows coloured
		// green.
		textMesh.text = "<color=#22B14CFF><" + space + "</color>" + full + "<color=#22B14CFF>" + space + ">" + "</color>";
	}
}
