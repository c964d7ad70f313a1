/*
 * Joins version, rating, difficulty, comments and email into one comma-separated line; when
 * comments are non-empty it disables the send button and prints the line. With empty comments it
 * turns the placeholder orange and appends an arrow, once. The other buttons either leave through
 * the scene object named Wrld or quit the application.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Survey : MonoBehaviour {
	public StarSlider rating;
	public StarSlider difficulty;
	public Text email;
	public InputField commentsInputField;
	public Text commentsPlaceholder;
	public Button sendButton;
	public Text sendButtonText;

	int mTimesErrorShown;

	public void SendButtonAction() {
        if (commentsInputField.text != "") {
            string versioon = "version: " + GC.VersionText;
            string star = "rating: " + rating.NumberOfStars();
            string stary = "difficulty: " + difficulty.NumberOfStars();
            string words = "comments: " + commentsInputField.text;
            string mail = "email: " + email.text;
            string ssurvey = versioon + ", " + star + ", " + stary + ", " + words + ", " + mail;

            sendButton.interactable = false;
            sendButtonText.text = "Thanks for your feedback!";
            print("sent :\n" + ssurvey);
        }
        else {
            // The counter caps the hint at one append, so repeated empty sends do not stack the
            // arrow text.
            if (mTimesErrorShown == 0) {
                commentsPlaceholder.color = RDUtils.ARGBToColor(RDPresetColors.Orange).WithAlpha(1f);
                commentsPlaceholder.text += "<- here";

                mTimesErrorShown++;
            }
        }
	}

	public void GoBackButtonAction() {
        // Needs an object named Wrld carrying scrWrldMonthlyLevel in the scene.
        GameObject wrldScript = GameObject.Find("Wrld");
        scrWrldMonthlyLevel script = wrldScript.GetComponent<scrWrldMonthlyLevel>();
        script.TransitionFromQuitToIntroScene();
    }

	public void QuitButtonAction() {
		print("quitting");
		Application.Quit();
	}
}
