/*
 * Sets this object's Text once at start to the mobile or desktop string, chosen by
 * scnBase.isMobile; later edits to either field are not applied.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class scrTextMobileDesktopSwitch : MonoBehaviour {
	[TextArea(3, 10)]
	public String mobileText;
	[TextArea(3, 10)]
	public String desktopText;

    void Start() {
        Text thisText = GetComponent<Text>();
        if (scnBase.isMobile) {
            thisText.text = mobileText;
        }
        else {
            thisText.text = desktopText;
        }
    }

    void Update() {
    }
}
