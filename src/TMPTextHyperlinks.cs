using UnityEngine;

public class TMPTextHyperlinks : RDBase {
    public TMPro.TextMeshProUGUI text;

    void LateUpdate() {
        const int noLinkSelected = -1;

        // With a null camera, the mouse position is used as screen coordinates directly.
        int linkIndex = TMPro.TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, null);
        // If we've selected a link and have clicked the mouse

        if (linkIndex != noLinkSelected && Input.GetMouseButtonDown(0)) {
            // Get information about the link
            TMPro.TMP_LinkInfo linkInfo = text.textInfo.linkInfo[linkIndex];
            // Launch the link in the default browser
            printem(linkInfo.GetLinkID());
            // The ID from the link tag is opened as a URL as it stands.
            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
