/*
 * Holds per-object shader settings and pushes them to a renderer's material. The static Setup
 * turns the property name strings into cached integer IDs and needs to run before
 * SetPropertiesInRenderer, because until then each ID field holds 0. Each public property writes
 * its serialized backing field and stamps frameChanged with the current RDTime frame, so other
 * code can tell when the settings last changed. CopyFrom and the parameterless constructor stamp
 * it too. SetPropertiesInRenderer writes the stored values onto the renderer's material in one
 * pass.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

[Serializable]
public class RDShaderProperties
{
    public const string OverlayColorProperty = "_ColorOverlay";
    public const string AdditiveColorProperty = "_AdditiveColor";
    public const string GlowColorProperty = "_GlowColor";
    public const string GlowPowerProperty = "_GlowPower";
    public const string OutlineProperty = "_Outline";
    public const string OpacityProperty = "_Opacity";
    public const string FlashProperty = "_Flash";
    public const string BlendOpProperty = "_BlendOp";
    public const string BlendFirstProperty = "_BlendFirst";
    public const string BlendSecondProperty = "_BlendSecond";
    public const string OverlayTexturePower = "_OverlayTexturePower";
    public const string OverlayTexture = "_OverlayTexture";
    public const string NoiseTexturePower = "_NoiseTexturePower";
    public const string NoiseTexture = "_NoiseTexture";
    public const string PixelScaleProperty = "_PixelScale";
    public const string GreyscaleProperty = "_Greyscale";
    public const string HideOutlineProperty = "_HideOutline";
    public const string GlowTexProperty = "_GlowTex";
    public const string OutlineTexProperty = "_OutlineTex";
    public const string UVBoundsProperty = "_UVBounds";

    /// <summary>
    /// Filled by Setup from the matching name constants. These are static, so every instance shares
    /// one set of IDs.
    /// </summary>
    public static int OverlayColorID;
    public static int AdditiveColorID;
    public static int GlowColorID;
    public static int GlowPowerID;
    public static int OutlineID;
    public static int OpacityID;
    public static int FlashID;
    public static int BlendOpID;
    public static int BlendFirstID;
    public static int BlendSecondID;
    public static int OverlayTexturePowerID;
    public static int OverlayTextureID;
    public static int NoiseTexturePowerID;
    public static int NoiseTextureID;
    public static int PixelScaleID;
    public static int GreyscaleID;
    public static int HideOutlineID;
    public static int GlowTexID;
    public static int OutlineTexID;
    public static int UVBoundsID;

    /// <summary>
    /// Frame number of the last change made through a setter, CopyFrom or the parameterless
    /// constructor; it is -1 before any of these.
    /// </summary>
    [NonSerialized]
    public int frameChanged = -1;
    
    [SerializeField] int uid;
    [SerializeField] Color _overlayColor;
    [SerializeField] Color _additiveColor;
    /// <summary>
    /// Sent to the shader as the glow colour.
    /// </summary>
    [SerializeField] Color _borderColor;
    [SerializeField] float _glowPower;
    [SerializeField] float _opacity;
    /// <summary>
    /// Stored as an int but sent to the shader as a float; the four-argument constructor sets it to
    /// 1 or 0 from borderType.
    /// </summary>
    [SerializeField] int _outline;
    /// <summary>
    /// Fraction by which the overlay colour is darkened toward black when applied; 0 leaves it
    /// unchanged.
    /// </summary>
    [SerializeField] float _black;
    [SerializeField] int _greyscale;
    [SerializeField] float _overlayTexturePower;
    [SerializeField] float _noiseTexturePower;
    [SerializeField] Texture2D _overlayTexture;
    [SerializeField] Texture2D _noiseTexture;
    [SerializeField] BlendOp _blendOp;
    /// <summary>
    /// These initializers also supply the blend factors for the four-argument constructor, which
    /// does not assign them.
    /// </summary>
    [SerializeField] BlendMode _blendFirst = BlendMode.One, _blendSecond = BlendMode.OneMinusSrcAlpha;
    /// <summary>
    /// Every property below follows the same pattern: assigning writes the backing field and stamps
    /// frameChanged. Writing the backing fields directly, as CopyFrom does, stamps nothing until
    /// SetFrameChanged is called.
    /// </summary>
    public   Color overlayColor
    {
        get => _overlayColor;
        set
        {
            _overlayColor = value;
            SetFrameChanged();
        }
    }

    public   Color additiveColor
    {
        get => _additiveColor;
        set
        {
            _additiveColor = value;
            SetFrameChanged();
        }
    }

    public   Color borderColor
    {
        get => _borderColor;
        set
        {
            _borderColor = value;
            SetFrameChanged();
        }
    }

    public  float glowPower
    {
        get => _glowPower;
        set
        {
            _glowPower = value;
            SetFrameChanged();
        }
    }

    public  float opacity
    {
        get => _opacity;
        set
        {
            _opacity = value;
            SetFrameChanged();
        }
    }

    public  int outline
    {
        get => _outline;
        set
        {
            _outline = value;
            SetFrameChanged();
        }
    }

    public  float black
    {
        get => _black;
        set
        {
            _black = value;
            SetFrameChanged();
        }
    }

    public  int greyscale
    {
        get => _greyscale;
        set
        {
            _greyscale = value;
            SetFrameChanged();
        }
    }

    public BlendMode blendFirst
    {
        get => _blendFirst;
        set
        {
            _blendFirst = value;
            SetFrameChanged();
        }
    }

    public BlendMode blendSecond
    {
        get => _blendSecond;
        set
        {
            _blendSecond = value;
            SetFrameChanged();
        }
    }
    
    public BlendOp blendOp
    {
        get => _blendOp;
        set
        {
            _blendOp = value;
            SetFrameChanged();
        }
    }
    
    public float overlayTexturePower
    {
        get => _overlayTexturePower;
        set
        {
            _overlayTexturePower = value;
            SetFrameChanged();
        }
    }

    public Texture2D overlayTexture
    {
        get => _overlayTexture;
        set
        {
            _overlayTexture = value;
            SetFrameChanged();
        }
    }

    public float noiseTexturePower
    {
        get => _noiseTexturePower;
        set
        {
            _noiseTexturePower = value;
            SetFrameChanged();
        }
    }

    public Texture2D noiseTexture
    {
        get => _noiseTexture;
        set
        {
            _noiseTexture = value;
            SetFrameChanged();
        }
    }

    /// <summary>
    /// Resolves each name constant to its ID through Shader.PropertyToID, so later material calls
    /// can pass ints instead of strings.
    /// </summary>
    public static void Setup()
    {
        OverlayColorID = Shader.PropertyToID(OverlayColorProperty);
        AdditiveColorID = Shader.PropertyToID(AdditiveColorProperty);
        GlowColorID = Shader.PropertyToID(GlowColorProperty);
        GlowPowerID = Shader.PropertyToID(GlowPowerProperty);
        OutlineID = Shader.PropertyToID(OutlineProperty);
        OpacityID = Shader.PropertyToID(OpacityProperty);
        FlashID = Shader.PropertyToID(FlashProperty);
        BlendOpID = Shader.PropertyToID(BlendOpProperty);
        BlendFirstID = Shader.PropertyToID(BlendFirstProperty);
        BlendSecondID = Shader.PropertyToID(BlendSecondProperty);
        OverlayTexturePowerID = Shader.PropertyToID(OverlayTexturePower);
        OverlayTextureID = Shader.PropertyToID(OverlayTexture);
        NoiseTexturePowerID = Shader.PropertyToID(NoiseTexturePower);
        NoiseTextureID = Shader.PropertyToID(NoiseTexture);
        PixelScaleID = Shader.PropertyToID(PixelScaleProperty);
        GreyscaleID = Shader.PropertyToID(GreyscaleProperty);
        HideOutlineID = Shader.PropertyToID(HideOutlineProperty);
        GlowTexID = Shader.PropertyToID(GlowTexProperty);
        OutlineTexID = Shader.PropertyToID(OutlineTexProperty);
        UVBoundsID = Shader.PropertyToID(UVBoundsProperty);
    }
    
    /// <summary>
    /// Defaults are full glow power and opacity, no darkening, the Add blend op with One and
    /// OneMinusSrcAlpha factors, and no overlay or noise texture contribution. Colours, outline and
    /// greyscale keep their type defaults.
    /// </summary>
    public RDShaderProperties()
    {
        _glowPower = 1;
        _opacity = 1;
        _black = 0;
        _blendOp = BlendOp.Add;
        _blendFirst = BlendMode.One;
        _blendSecond = BlendMode.OneMinusSrcAlpha;
        _overlayTexturePower = 0;
        _noiseTexturePower = 0;

        SetFrameChanged();
    }
    
    /// <summary>
    /// Sets the given overlay colour, border colour, glow power and outline, plus opacity 1, the
    /// Add blend op and zero texture powers; black and greyscale keep their type defaults.
    /// </summary>
    public RDShaderProperties(Color overlayColor, Color borderColor, float glowPower, bool borderType)
    {
        _borderColor = borderColor;
        _glowPower = glowPower;
        _overlayColor = overlayColor;
        _outline = borderType ? 1 : 0;
        _opacity = 1;
        _blendOp = BlendOp.Add;
        _overlayTexturePower = 0;
        _noiseTexturePower = 0;
    }

    public void SetPropertiesInRenderer(Renderer renderer)
    {
        // Renderer.material gives this renderer its own material instance, so the values below
        // affect only this renderer.
        Material material = renderer.material;
        // Color.Lerp clamps its factor to 0..1, so white with black 0.25 becomes (0.75, 0.75,
        // 0.75) with alpha 1.
        material.SetColor(OverlayColorID, Color.Lerp(_overlayColor, Color.black, _black));
        material.SetColor(GlowColorID, _borderColor);
        material.SetColor(AdditiveColorID, _additiveColor);
        material.SetFloat(GlowPowerID, _glowPower);
        material.SetFloat(OpacityID, _opacity);
        material.SetFloat(OutlineID, _outline);
        // The blend op and second factor go through SetFloat and the first factor through SetInt,
        // each as the enum's integer value.
        material.SetFloat(BlendOpID, (int)_blendOp);
        material.SetInt(BlendFirstID, (int)_blendFirst);
        material.SetFloat(BlendSecondID, (int)_blendSecond);
        material.SetFloat(OverlayTexturePowerID, _overlayTexturePower);
        material.SetFloat(NoiseTexturePowerID, _noiseTexturePower);
        material.SetFloat(GreyscaleID, (float) _greyscale);
        // The pixel scale comes from the global room render scale on every call, not from a stored
        // field.
        material.SetFloat(PixelScaleID, GC.RoomRenderTextureScale);

        // Textures are assigned only when set, so a null here leaves whatever texture the material
        // already had.
        if (overlayTexture != null)
            material.SetTexture(OverlayTexture, _overlayTexture);

        if (noiseTexture != null)
            material.SetTexture(NoiseTexture, _noiseTexture);
    }
    
    /// <summary>
    /// Several changes in one frame all leave the same stamp.
    /// </summary>
    private void SetFrameChanged()
    {
        frameChanged = RDTime.currentFrame;
    }

    /// <summary>
    /// Reads through the other instance's getters into this instance's backing fields, then stamps
    /// once, so the whole copy counts as a single change this frame.
    /// </summary>
    public void CopyFrom(RDShaderProperties other)
    {
        _overlayColor = other.overlayColor;
        _additiveColor = other.additiveColor;
        _borderColor = other.borderColor;
        _glowPower = other.glowPower;
        _black = other.black;
        _greyscale = other.greyscale;
        _opacity = other.opacity;
        _outline = other.outline;
        _blendOp = other.blendOp;
        _overlayTexturePower = other.overlayTexturePower;
        _overlayTexture = other.overlayTexture;
        _noiseTexturePower = other.noiseTexturePower;
        _noiseTexture = other.noiseTexture;
        SetFrameChanged();
    }

    public override string ToString()
    {
        return $"[RDShaderProperties ]";
    }
}
