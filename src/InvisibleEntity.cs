/*
 * Lets a scene entity choose which shader property set drives it: its own shaderData, another
 * entity's, or the global set on the shared Vfx control. The setters and tweens write only to the
 * entity's own shaderData and switch its source to itself. UpdateShaderDataSource turns the source
 * into shaderDataToUse, so a source change shows only after that method runs. Entities join the
 * game manager's pool on Awake and leave it on OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class InvisibleEntity : RDBase
{
    [Header("InvisibleEntity")]
    protected int lastFrameUpdatedGraphics = int.MinValue;
    public InvisibleEntity shaderDataSource;
    public RDShaderProperties shaderDataToUse;
    public RDShaderProperties shaderData = new RDShaderProperties();

    public Renderer shaderRenderer;

    [System.NonSerialized] public Tween borderColorTween;
    [System.NonSerialized] public Tween tintColorTween;
    [System.NonSerialized] public Tween opacityTween;

    [System.NonSerialized] public scrVolumeTracker borderGlowTracker;

    /// <summary>
    /// Write-only: true points the source at this entity, and false clears it so the global data is
    /// used.
    /// </summary>
    public bool usesOwnShaderData
    {
        set
        {
            shaderDataSource = value ? this : null;
        }
    }

    /// <summary>
    /// Follows the source one step only. If A points to B and B points to C, A uses B's shaderData.
    /// If B's own source is null, A falls back to the global data just as B does.
    /// </summary>
    public void UpdateShaderDataSource()
    {
        if (shaderDataSource == null)
        {
            shaderDataToUse = RDBase.Vfx.globalShaderData;
            return;
        }
        
        if (shaderDataSource == this)
        {
            shaderDataToUse = shaderData;
            return;
        }

        if (shaderDataSource.shaderDataSource == null)
        {
            shaderDataToUse = RDBase.Vfx.globalShaderData;
            return;
        }
        
        shaderDataToUse = shaderDataSource.shaderData;
    }

    int _customBeatMultiplier = 1;
    public int customBeatMultiplier
    {
        get { return _customBeatMultiplier; }
        set
        {
            // Any assignment resets beatCounter to -1, even one that keeps the same value.
            beatCounter = -1;
            _customBeatMultiplier = value;
        }
    }

    public int beatCounter;

    public virtual void OnNewBar() { }
    public virtual void OnBeat() { }

    public virtual void Awake()
    {
        // Registration is skipped when no game manager exists. Overrides of Awake or OnDestroy
        // must call the base method to keep the pool in step.
        if (gm != null)
        {
            gm.invisibleEntityPool.Add(this);
        }
    }

    public virtual void OnDestroy()
    {
        if (gm != null)
        {
            gm.invisibleEntityPool.Remove(this);
        }
    }

    public void SetAdditiveColor(Color additiveColor)
    {
        usesOwnShaderData = true;
        shaderData.additiveColor = additiveColor;
    }

    public void SetOverlayColor(Color overlayColor)
    {
        usesOwnShaderData = true;
        shaderData.overlayColor = overlayColor;
    }

    public void SetBorderColor(Color color, bool outline = false, float glowPower = 1f)
    {
        usesOwnShaderData = true;
        shaderData.outline = outline ? 1 : 0;
        shaderData.borderColor = color;
        shaderData.glowPower = glowPower;
    }

    public void SetBorderType(bool outline)
    {
        usesOwnShaderData = true;
        shaderData.outline = outline ? 1 : 0;
    }

    public void SetGreyscale(bool greyscale)
    {
        usesOwnShaderData = true;
        shaderData.greyscale = greyscale ? 1 : 0;
    }

    public void TweenColor(Color borderColor, Color tintColor, float duration, Ease ease = Ease.Linear)
    {
        // The running tweens are killed first so that two tweens never write the same fields. The
        // tint target is applied to overlayColor.
        borderColorTween.Kill();
        tintColorTween.Kill();
        usesOwnShaderData = true;
        borderColorTween = DOTween.To(() => shaderData.borderColor, c => shaderData.borderColor = c, borderColor, duration)
            .SetEase(ease)
            .Done();
        tintColorTween = DOTween.To(() => shaderData.overlayColor, c => shaderData.overlayColor = c, tintColor, duration)
            .SetEase(ease)
            .Done();
    }

    public void TweenOpacity(float opacity, float duration, Ease ease = Ease.Linear)
    {
        opacityTween.Kill();
        usesOwnShaderData = true;
        opacityTween = DOTween.To(() => shaderData.opacity, c => shaderData.opacity = c, opacity, duration)
            .SetEase(ease)
            .Done();
    }
}
