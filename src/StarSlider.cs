/*
 * Maps a 0 to 1 slider onto a row of star images drawn empty, half or full, and reports the same
 * count as text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarSlider : MonoBehaviour {
	public List<Image> stars;

	public Sprite emptyStar;
	public Sprite halfStar;
	public Sprite fullStar;

	public Slider slider;

    void Update() {
        float numStars = slider.value * stars.Count;

        for (int i = 0; i < stars.Count; i++) {
            if (numStars > i) {
                stars[i].sprite = fullStar;
                // The star the value falls inside shows half when the fraction is at most 0.5:
                // with 5 stars and value 0.5, numStars 2.5 makes stars 0 and 1 full, star 2 half
                // and the rest empty.
                if (Mathf.FloorToInt(numStars) == i && numStars % 1f <= 0.5f) {
                    stars[i].sprite = halfStar;
                }
            }
            else {
                stars[i].sprite = emptyStar;
            }
        }
    }

    public string NumberOfStars() {
        float numStars = slider.value * stars.Count;
        float truestars = 0f;

        for (int i = 0; i < stars.Count; i++) {
            if (numStars > i) {
                if (Mathf.FloorToInt(numStars) == i && numStars % 1f <= 0.5f) {
                    truestars += 0.5f;
                }
                else {
                    truestars += 1f;
                }
            }
        }
        // A value of exactly 0.45 is reported as no vote instead of a count.
        if (slider.value == 0.45f) {
            return "didn't vote";
        }
        return "" + truestars;
    }
}
