/*
 * Builds and moves a line of background text that crosses a room horizontally. Create instantiates
 * the prefab inactive. Setup fills in the text, font, scale, start position, colour and travel
 * settings, and keeps the object hidden. Run then shows it and tweens its x to a point past the
 * opposite edge, deactivating it when the tween completes. Setup must run before Run, since Run
 * reads the scale, offset, direction and ease that Setup stores.
 */
using DG.Tweening;
using UnityEngine;

public class RDScrollyText: RDBase
{
    TextMesh textMesh;

    float xOffset;
    float scaleValue;
    float beatsToTravel;
    bool reverse;
    Ease ease = Ease.Linear;

    const string BackgroundSortingLayer = "Background";

    public RDScrollyText Setup(
        string text,
        float y,
        float beatsToTravel,
        Ease easeType,
        float randomOffset,
        float randomScale,
        bool randomColors,
        Color? color,
        int roomIndex = 0,
        bool reverse = false
    )
    {
        gameObject.name = "ScrollyText: " + text;
        gameObject.SetActive(false);

        textMesh = GetComponent<TextMesh>();

        textMesh.text = text;
        if (reverse)
        {
            textMesh.anchor = TextAnchor.MiddleRight;
        }

        FontPack fontPack = RDString.GetAppropiateFontPackForString(text);
        textMesh.font = fontPack.font;
        textMesh.GetComponent<Renderer>().material = textMesh.font.material;

        // Random scale centred on 1 with a total spread of randomScale, e.g. randomScale 0.4 gives
        // a value from 0.8 to 1.2.
        scaleValue = 1f + (Random.value * randomScale) - (randomScale / 2f);

        // Non-pixel fonts are rendered at a font size multiplied by the room render scale, and the
        // transform then shrinks them by 0.1.
        float smallScaleFactor = 1;
        if (!fontPack.usePixelFont)
        {
            textMesh.fontSize = Mathf.RoundToInt(fontPack.font.fontSize * GC.RoomRenderTextureScale);
            smallScaleFactor = 0.1f;
        }
        
        xOffset = roomIndex * RDRoom.RoomsXOffset;
        var size = new Vector2(Vfx.RDWidth, Vfx.RDHeight);

        textMesh.transform.localScale = new Vector3(scaleValue * smallScaleFactor, scaleValue * smallScaleFactor, 1);
        // Forward text starts at the room's right edge; reversed text starts at its left edge with
        // a right anchor, so it sits just outside the room. y is measured down from the top, with
        // jitter of up to half of randomOffset either way.
        textMesh.transform.position = new Vector3(
            xOffset + (reverse ? 0 : size.x),
            size.y - (y + Random.Range(0f, randomOffset) - (randomOffset / 2f)),
            0
        );

        var renderer = textMesh.GetComponent<Renderer>();
        renderer.sortingLayerName = BackgroundSortingLayer;
        renderer.sortingOrder = -100;

        // Random colours take priority over an explicit colour; with neither, the text is grey.
        textMesh.color = randomColors ? Vfx.GetRandomColor().WithAlpha(0.8f) :
        color.HasValue ? color.Value : Color.gray;
        ease = easeType;
        this.beatsToTravel = beatsToTravel;
        this.reverse = reverse;
        return this;
    }

    public void Run()
    {
        gameObject.SetActive(true);
        // The target lies 1.5 room widths, multiplied by the text's scale, beyond the far edge, so
        // the whole string clears the view.
        float xOffScreenPoint = Vfx.RDWidth * scaleValue * 1.5f;
        float floatTo;
        if (reverse)
        {
            floatTo = xOffset + Vfx.RDWidth + xOffScreenPoint;
        }
        else
        {
            floatTo = xOffset - xOffScreenPoint;
        }
        // Travel time is beatsToTravel multiplied by conductor.crotchet.
        float duration = beatsToTravel * conductor.crotchet;
        textMesh.transform.DOMoveX(floatTo, duration).SetEase(ease).OnComplete(() => gameObject.SetActive(false));
    }
    
    public static RDScrollyText Create()
    {
        var go = Instantiate(Vfx.scrollyTextPrefab, scrGameManager.instance.parentContainer);
        go.SetActive(false);
        return go.GetComponent<RDScrollyText>();
    }
}
