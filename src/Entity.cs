/*
 * A sprite-based scene object that finds its tk2d sprite, animator and renderer on demand, adds
 * itself to gm's entityPool and, in each LateUpdate, copies changed shader properties onto its
 * renderers. Setup runs from Awake or from the first read of sprite or animator, whichever comes
 * first; the hasSetup flag stops those paths from running it again. Animation helpers prefix clip
 * names with animPrefixName, and the shake helpers go through a scrThingShake component on the
 * same object. OnDestroy takes the entity back out of the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Entity : InvisibleEntity
{
    [HeaderAttribute("Entity")]
    private bool hasSetup;
    private tk2dSprite _sprite;
    private tk2dSpriteAnimator _animator;

    public tk2dSprite sprite
    {
        get
        {
            // Lets other components read sprite before this object's Awake has run.
            if (!hasSetup) Setup();
            return _sprite;
        }
        set => _sprite = value;
    }

    public tk2dSpriteAnimator animator
    {
        get
        {
            if (!hasSetup) Setup();
            return _animator;
        }
        set => _animator = value;
    }

    public bool updateChildRenderers = false;
    public Renderer[] childRenderersToIgnore;
    public Renderer[] nonChildRenderersToUpdate;
    public bool isTintable = false;

    private bool _visible;
    public bool visible
    {
        get => _visible;
        set
        {
            // The renderer is switched directly; Setup seeds _visible from the renderer's enabled
            // state so the two start out in agreement.
            shaderRenderer.enabled = value;
            _visible = value;
        }
    }

    /// <summary>
    /// Marks the entity tintable, caches its components and replaces a null
    /// nonChildRenderersToUpdate with an empty array, so LateUpdate can loop over it without a null
    /// check. Registration in entityPool is skipped when gm is null.
    /// </summary>
    public void Setup()
    {
        isTintable = true;
        _sprite = GetComponent<tk2dSprite>();
        _animator = GetComponent<tk2dSpriteAnimator>();
        shaderRenderer = GetComponent<Renderer>();
        _visible = shaderRenderer.enabled;
        if (nonChildRenderersToUpdate == null) nonChildRenderersToUpdate = new Renderer[0];
        hasSetup = true;
        if (gm != null) gm.entityPool.Add(this);
    }

    public string animPrefixName = "";

    public override void Awake()
    {
        base.Awake();
        if (!hasSetup) Setup();
    }

    public void LateUpdate()
    {
        // Chooses shaderDataToUse before the check below reads its frameChanged.
        UpdateShaderDataSource();

        // Repaints only when tinting is on, the entity is visible and the shader data changed
        // after the last repaint; for example, a last repaint at frame 10 with data changed at
        // frame 12 repaints, but data changed at frame 10 does not.
        if (isTintable && visible && lastFrameUpdatedGraphics < shaderDataToUse.frameChanged)
        {
            if (updateChildRenderers)
            {
                // GetComponentsInChildren includes this object's own renderer, so it is covered
                // too unless it is listed among the ignored renderers.
                foreach (Renderer r in GetComponentsInChildren<Renderer>().Except(childRenderersToIgnore))
                {
                    shaderDataToUse.SetPropertiesInRenderer(r);
                }
            }
            else
            {
                shaderDataToUse.SetPropertiesInRenderer(shaderRenderer);
            }
            foreach (Renderer r in nonChildRenderersToUpdate)
            {
                shaderDataToUse.SetPropertiesInRenderer(r);
            }
            // Recording the frame keeps unchanged shader data from being reapplied on the next
            // frame.
            lastFrameUpdatedGraphics = RDTime.currentFrame;
        }
    }

    private string GetAnimPath(string animationName)
    {
        // With a prefix "boy" and name "idle" the path is "boy_idle"; without a prefix, the bare
        // name is used and a warning is logged.
        if (RDUtils.IsNullOrEmpty(animPrefixName))
        {
            Debug.LogWarning(name + ": No animPrefixName defined on entity");
            return animationName;
        }
        else
        {
            return animPrefixName + "_" + animationName;
        }
    }

    public bool AnimExists(string animationName)
    {
        string text = GetAnimPath(animationName);
        return animator.GetClipByName(text) != null;
    }

    public void PlayAnim(string animationName, bool shouldReset = true)
    {
        string text = GetAnimPath(animationName);
        animator.Play(text, shouldReset);
    }

    public bool IsCurrentEntityClip(string animstr)
    {
        // Builds the name directly rather than through GetAnimPath, so an empty prefix yields
        // "_name" here and logs no warning.
        string text = animPrefixName + "_" + animstr;
        return animator.IsCurrentClip(text);
    }

    public void Shake(int jitterCount, int jitterAmount)
    {
        RDUtils.GetOrAddComponent<scrThingShake>(gameObject).activateThingJitter(jitterCount, jitterAmount);
    }

    public void Shake(float duration, int amountX, int amountY)
    {
        RDUtils.GetOrAddComponent<scrThingShake>(gameObject).activateThingJitter(duration, amountX, amountY);
    }

    public void StopShake()
    {
        RDUtils.GetOrAddComponent<scrThingShake>(gameObject).StopShake();
    }

    public void OnDestroy()
    {
        // Keeps destroyed entities out of gm's pool, mirroring the Add in Setup.
        base.OnDestroy();
        if (gm != null) gm.entityPool.Remove(this);
    }

    /// <summary>
    /// Makes this entity its own shader data source, then hides the border by zeroing only its
    /// alpha, which keeps the RGB colour.
    /// </summary>
    public void DisableOutlines()
    {
        shaderDataSource = this;
        shaderData.borderColor = shaderData.borderColor.WithAlpha(0f);
        shaderData.outline = 1;
    }
}
