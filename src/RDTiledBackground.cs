/*
 * Displays a possibly animated texture on a quad that fills the room. It supports several fit
 * modes and, for tiled images, either continuous scrolling or beat-driven pulsing of the texture
 * offset. Show stores the frames, clears the old tweens and periodic beat event, sizes the
 * transform for the chosen mode and, when tiled, starts either a speed tween or a per-beat offset
 * tween. Update then moves the offset for the active mode and picks the animation frame from audio
 * DSP time scaled by RDTime.speed. Awake must have run before Show, since both use the cached
 * material.
 */
using DG.Tweening;
using UnityEngine;

public class RDTiledBackground : RDBase
{
    /// <summary>
    /// Animation frames per second. Show overwrites it, and Show's default of 0 keeps the first
    /// frame on screen.
    /// </summary>
    private float fps = 1;
    
    private Texture2D[] textures;
    public Vector2 speed;
    /// <summary>
    /// UV offset used in pulse mode; pulseTween advances it by one step per beat.
    /// </summary>
    public Vector2 pulseOffset;
    public RDSetSortingLayer setSortingLayer;
    private bool scrolling;
    private bool pulsing;
    private double initialTime;
    private scrExecuteOnPeriodicBeat pulseEvent;
    private Tween pulseTween;

    [System.NonSerialized]
    public Material material;

    /// <summary>
    /// Caches the renderer's own material instance, so offset and texture changes stay on this
    /// object.
    /// </summary>
    void Awake()
    {
        material = GetComponent<Renderer>().material;
    }

    void Update()
    {
        if (scrolling)
        {
            float deltaTime = RDTime.speed * Time.deltaTime;
            // Adding 100 before % 1 keeps the offset positive, because C# % keeps the sign of a
            // negative left operand; e.g. offset 0.2 moved by 0.5 gives 99.7 % 1 = 0.7.
            material.mainTextureOffset = new Vector2(
                (100 + material.mainTextureOffset.x - (deltaTime * speed.x)) % 1,
                (100 + material.mainTextureOffset.y - (deltaTime * speed.y)) % 1
            );
        }
        else if (pulsing)
        {
            // The pulse offset is negated in the same way, so a positive step moves the texture in
            // the same direction as scrolling.
            material.mainTextureOffset = new Vector2(
                (100 - pulseOffset.x) % 1,
                (100 - pulseOffset.y) % 1
            );
        }

        // Sample the frame index from animated background
        int index = (int)System.Math.Floor((AudioSettings.dspTime - initialTime) * RDTime.speed * fps % textures.Length);
        // The index above wraps through the frames; e.g. after 2.5 seconds at speed 1 with fps 4
        // and three textures, 10 % 3 = 1 selects textures[1].
        if (index >= 0 && index < textures.Length)
        {
            material.mainTexture = textures[index];
        }
    }

    public void Show(
        Texture2D[] textures,
        ContentMode contentMode = ContentMode.ScaleToFill,
        FilterMode filterMode = FilterMode.Point,
        Color color = default,
        RDSortingLayer sortingLayer = RDSortingLayer.Background,
        int sortingOrder = 0,
        Vector2 scrollingSpeed = default,
        float fps = 0,
        float duration = 0,
        Ease ease = Ease.Linear,
        bool tileMovementIsScroll = true,
        bool dontSetSortingOrder = false,
        float pulseIntervalBeats = 1f,
        float pulseStartBeat = 0)
    {
        // The first frame drives sizing and the null check; only this frame is tested for null.
        Texture2D texture = textures[0];
        this.textures = textures;
        if (texture == null)
        {
            Debug.LogWarning("ShowCustomBackground(): texture is null");
            material.color = Color.clear;
        }
        else
        {
            initialTime = AudioSettings.dspTime;
            gameObject.SetActive(true);
            enabled = true;
            this.fps = fps;

            foreach (Texture2D t in textures)
            {
                t.filterMode = filterMode;
            }
            bool sameTexture = false;
            // sameTexture is true only when the first frame is already on the material; in Tiled
            // mode this keeps the current offset, so a running scroll continues without a jump.
            if (material.mainTexture != texture)
            {
                material.mainTexture = texture;
            }
            else
            {
                sameTexture = true;
            }
            material.mainTexture.wrapMode = TextureWrapMode.Repeat;
            material.color = color;

            Transform backgroundTransform = transform;
            float width = Vfx.RDWidth;
            float height = Vfx.RDHeight;

            if (!sameTexture || contentMode != ContentMode.Tiled)
            {
                material.mainTextureOffset = Vector2.zero;
            }
            material.mainTextureScale = Vector2.one;

            bool oldPulsing = pulsing;
            bool oldScrolling = scrolling;
            scrolling = false;
            pulsing = false;
            // Stops the previous pulse tween, the beat event and the speed tweens, which are
            // tagged with this as their target, before setting up the new mode.
            pulseTween?.Kill();
            pulseEvent?.Remove();
            DOTween.Kill(this);
            switch (contentMode)
            {
                case ContentMode.ScaleToFill:
                    backgroundTransform.localScale = new Vector3(width, height, 1);
                    break;
                case ContentMode.AspectFit:
                    // AspectFit matches the longer side to the room, e.g. a 200x100 texture gets
                    // the room width and half that as its height.
                    backgroundTransform.localScale =
                        texture.width > texture.height
                            ? new Vector3(width, width * texture.height / texture.width, 1)
                            : new Vector3(height * texture.width / texture.height, height, 1);
                    break;
                case ContentMode.AspectFill:
                    // AspectFill does the reverse: it matches the shorter side to the room and
                    // lets the longer side overflow.
                    backgroundTransform.localScale =
                        texture.width > texture.height
                            ? new Vector3(height * texture.width / texture.height, height, 1)
                            : new Vector3(width, width * texture.height / texture.width, 1);
                    break;
                case ContentMode.Center:
                    backgroundTransform.localScale = new Vector3(texture.width, texture.height, 1);
                    break;
                case ContentMode.Tiled:
                    backgroundTransform.localScale = new Vector3(width, height, 1);
                    // The texture repeats once per texture-size span of the room, e.g. a room 352
                    // units wide with a 32-pixel texture repeats it 11 times.
                    material.mainTextureScale = new Vector2(width / texture.width, height / texture.height);
                    scrolling = tileMovementIsScroll;
                    pulsing = !tileMovementIsScroll;
                    if (tileMovementIsScroll)
                    {
                        // In pulse mode speed holds raw pixel steps rather than UV per second, so
                        // it is zeroed before tweening toward the new UV speed.
                        if (oldPulsing)
                        {
                            speed = Vector2.zero;
                        }
                        // Dividing by the texture size turns pixels per second into texture
                        // repeats per second.
                        DOTween.To(() => speed.x, s => speed.x = s, scrollingSpeed.x / texture.width, duration).SetEase(ease).SetTarget(this);
                        DOTween.To(() => speed.y, s => speed.y = s, scrollingSpeed.y / texture.height, duration).SetEase(ease).SetTarget(this);
                    }
                    else
                    {
                        if (oldScrolling)
                        {
                            pulseOffset = Vector2.zero;
                        }
                        speed = scrollingSpeed;
                        pulseEvent = scrExecuteOnPeriodicBeat.Add(() =>
                        {
                            // Completing the previous tween first snaps the offset to its target,
                            // so each pulse starts from a settled value.
                            pulseTween?.Kill(true);
                            Vector2 currentOffset = new Vector2(pulseOffset.x, pulseOffset.y);
                            Vector2 textureDimensions = new Vector2(texture.width, texture.height);
                            // Each pulse moves by speed divided by the texture size, e.g. speed
                            // (16, 0) on a 64-pixel texture shifts a quarter of a tile; OnComplete
                            // writes the exact end value.
                            pulseTween = DOTween.To(() => pulseOffset, (Vector2 v) => pulseOffset = v, currentOffset + speed / textureDimensions, duration).SetEase(ease).OnComplete(() =>
                            {
                                pulseOffset = currentOffset + speed / textureDimensions;
                            });
                        }, pulseIntervalBeats, pulseStartBeat);
                    }
                    // Runs Update once right away, so the new offset and frame take effect this
                    // frame.
                    Update();
                    break;
            }
            
            setSortingLayer.sortingLayer = sortingLayer;
            // With dontSetSortingOrder set, setSortingLayer keeps the order it already has.
            if (!dontSetSortingOrder)
            {
                setSortingLayer.sortingOrder = sortingOrder;
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
