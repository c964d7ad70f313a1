/*
 * UI camera rendered by hand into one window's texture at a time. Before each render, it sizes the
 * view and the canvas reference resolution to that window's dancing scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICamera : RDCamera
{
    public CanvasScaler[] canvasScalers = new CanvasScaler[0];

    protected override void UpdateCameraSize(int windowIndex = -1)
    {
        base.UpdateCameraSize(windowIndex);

        // -1 means no particular window, so the size set by the base class stands.
        if (windowIndex == -1) return;

        var offset = game.windowDancing ? game.windowChoreographer.dancers[windowIndex].windowScale : Vector2.one;
        camera.orthographicSize *= offset.y;
        camera.aspect = (16f / 9f) * offset.x / offset.y;
    }

    public void RenderManually(Window window)
    {
        camera.targetTexture = window.renderTexture;
        UpdateCameraSize(window.index);

        var windowChoreographer = game.windowChoreographer;
        if (windowChoreographer != null && window.shouldRenderUI)
        {
            var windowScale = windowChoreographer.dancers[window.index].windowScale;
            // Stretches the 352 by 198 base by the window's scale, so a scale of (2, 1) gives 704
            // by 198 for every listed canvas scaler.
            var referenceResolution = new Vector2(352 * windowScale.x, 198 * windowScale.y);
            foreach (var canvasScaler in canvasScalers)
            {
                canvasScaler.referenceResolution = referenceResolution;
            }
        }

        camera.Render();
    }
}
