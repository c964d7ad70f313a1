/*
 * Shows the local time as a localised 12-hour string, rebuilt once per second, with the colon made
 * transparent on even seconds so it blinks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeDisplay : RDBase {
	public Text text;

	int prevSecond = -1;

	void Awake() {
		RDStringToUIText.Apply(text);
	}

    void Update() {
        DateTime currentTime = DateTime.Now;
        if (currentTime.Second != prevSecond) {
            prevSecond = currentTime.Second;

            string hourMinute = currentTime.ToString("hh:mm");
            string amOrPm = currentTime.ToString("tt");

            // The key is computer.time followed by the current culture's AM or PM designator, and
            // [time] in that string becomes the hours and minutes.
            string result = RDString.Get("computer.time" + amOrPm).Replace("[time]", hourMinute);
            if (currentTime.Second % 2 == 0) {
                result = result.Replace(":", "<color=#00000000>:</color>");
            }

            text.text = result;
        }
    }
}
