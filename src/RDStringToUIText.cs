/*
 * The static Apply helpers set a Text or TextMesh font to the pack that matches its current text,
 * so they must run after the text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RDStringToUIText : MonoBehaviour
{
	public string key;

	public static void Apply(Text text)
	{
		text.font = RDString.GetAppropiateFontForString(text.text);
	}

	public static void Apply(TextMesh textMesh, bool flash)
	{
		textMesh.font = flash ? RDString.GetAppropiateFlashFontForString(textMesh.text) : RDString.GetAppropiateFontForString(textMesh.text);
	}
}
