/*
 * Camera for a single room. When windows are dancing, it copies the room's render texture into
 * each window that shows this room, scales the copy to the window's view size, applies the
 * window's border and then renders UI into windows that ask for it. When the camera renders to a
 * texture, it also rescales its orthographic size and aspect from customScale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoomCamera : RDCamera
{
    [NonSerialized] public RDRoom room;

    protected override void UpdateCameraSize(int windowIndex = -1)
    {
        base.UpdateCameraSize(windowIndex);

        if (camera.targetTexture != null)
        {
            var offset = customScale;
            camera.orthographicSize *= offset.y;
            // Height follows y and the 16:9 aspect is stretched by x/y; customScale (2, 1), for
            // example, keeps the size and gives an aspect of 32/9.
            camera.aspect = (16f / 9f) * offset.x / offset.y;
        }
    }

    public void OnBlittingPass()
    {
        if (!game.windowDancing) return;

        var choreographer = game.windowChoreographer;
        var maxResolution = scrVfxControl.GetResolutionForScale(choreographer.GetWindowScaleForDancing());
        foreach (var dancer in choreographer.dancers)
        {
            if (dancer.roomIndex != room.index) continue;

            var roomResolution = dancer.window.GetViewSize();
            // Scale is the window's size as a fraction of the largest dancing resolution, so
            // 640x360 against 1280x720 gives (0.5, 0.5); a zero view size falls back to full scale
            // instead of zero.
            var normalizedScale = roomResolution == Vector2Int.zero
                ? Vector2.one
                : (Vector2) roomResolution / maxResolution;

            var window      = dancer.window;
            var material    = window.material;
            material.SetFloat("_WindowScaleX", normalizedScale.x);
            material.SetFloat("_WindowScaleY", normalizedScale.y);
            material.SetColor("_BackgroundColor", Color.black);
            var borderColor = window.isFrameless ? Color.clear : window.borderColor;
            material.SetColor("_BorderColor", borderColor);

            window.ClearRenderTexture();
            Graphics.Blit(room.renderTexture, window.renderTexture, material);

            if (window.shouldRenderUI)
            {
                game.uiCamera.RenderManually(window);
            }
        }
    }
}
