/*
 * Copies another Text's string into this one every frame, keeping the two labels matched.
 */
using UnityEngine;
using UnityEngine.UI;

public class scrTextBehind : MonoBehaviour {

	public Text textToFollow;

	Text thisText;

	void Start() {
		thisText = GetComponent<Text> ();
	}
	
	void Update() {
		thisText.text = textToFollow.text;
	}
}
