/*
 * Each frame sets this rect's width to the canvas reference width minus padding, clamped to
 * minWidth and maxWidth; a 1920 reference with padding 100 and maxWidth 1600 gives 1600.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClampWidth : MonoBehaviour {
    public CanvasScaler canvasScaler;
    public float minWidth;
    public float maxWidth;
    public float padding;

    RectTransform rt;

    void Awake() {
        rt = GetComponent<RectTransform>();
    }

    void LateUpdate() {
        float targetWidth = canvasScaler.referenceResolution.x - padding;
        RDUtils.SizeDeltaX(rt, Mathf.Clamp(targetWidth, minWidth, maxWidth));
    }
}
