/*
 * Renders into one window's texture on demand. It first sizes the view to that window's dancing
 * scale and lays out one-shot spotlights for the same window index.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowCamera : RDCamera
{
    public void RenderManually(Window window)
    {
        camera.targetTexture = window.renderTexture;
        UpdateCameraSize(window.index);
        RDBase.Vfx.oneshotSpotlights.Layout(window.index);

        camera.Render();
    }

    protected override void UpdateCameraSize(int windowIndex = -1)
    {
        base.UpdateCameraSize(windowIndex);

        // -1 means no particular window, so the size set by the base class stands.
        if (windowIndex == -1) return;

        var offset = game.windowDancing ? game.windowChoreographer.dancers[windowIndex].windowScale : Vector2.one;
        camera.orthographicSize *= offset.y;
        camera.aspect = (16f / 9f) * offset.x / offset.y;
    }
}
