/*
 * Top-level camera. With no window choreographer, it draws its image through its own material with
 * the flash border colour; otherwise it copies the image unchanged. While windows are dancing,
 * OnBlittingPass copies its target texture into each window that has no room, renders the window
 * camera over it and then renders UI into windows that ask for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopCamera : RDCamera
{
    private Material material;

    public override void Awake()
    {
        base.Awake();

        // Created once per camera in Awake and reused on every OnRenderImage call.
        material = new Material(gc.renderTextureShader);
    }

    protected override void UpdateCameraSize(int windowIndex = -1)
    {
        base.UpdateCameraSize(windowIndex);

        // While dancing, the view doubles in height, and because x and y are both 2 the aspect
        // stays at 16:9.
        var offset = game.windowDancing ? Vector2.one * 2 : Vector2.one;
        camera.orthographicSize *= offset.y;
        camera.aspect = (16f / 9f) * offset.x / offset.y;
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (game.windowChoreographer == null)
        {
            material.SetColor("_BorderColor", game.flashBorderColor);
            Graphics.Blit(src, dest, material);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }

    public void OnBlittingPass()
    {
        if (!game.windowDancing) return;

        foreach (var dancer in game.windowChoreographer.dancers)
        {
            // Dancers with roomIndex -1 are drawn from this camera; those with a room index are
            // handled by RoomCamera.
            if (dancer.roomIndex != -1) continue;

            var screenTexture = camera.targetTexture;

            var window         = dancer.window;
            var material       = window.material;
            // Halved to undo the doubled view set in UpdateCameraSize, so a dancer windowScale of
            // 1 becomes 0.5.
            material.SetFloat("_WindowScaleX", dancer.windowScale.x / 2f);
            material.SetFloat("_WindowScaleY", dancer.windowScale.y / 2f);
            var borderColor    = window.isFrameless ? Color.clear : window.borderColor;
            material.SetColor("_BorderColor", borderColor);

            window.ClearRenderTexture();
            Graphics.Blit(screenTexture, window.renderTexture, material);

            game.windowCamera.RenderManually(window);

            if (window.shouldRenderUI)
            {
                game.uiCamera.RenderManually(window);
            }
        }
    }
}
