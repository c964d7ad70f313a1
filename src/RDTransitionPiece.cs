/*
 * Plays a frame-by-frame tk2d sprite animation over a run of consecutive sprites in the sprite's
 * collection. SetSpriteSheet records the run, which starts at the current sprite and extends while
 * sprite names contain its name up to the last slash. AnimateLineal then steps through the run
 * forward or backward at a fixed pace in real time. SetSpriteSheet must be called first, because
 * the animation reads the sprite and both bounds.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class RDTransitionPiece : RDBase
{
    [NonSerialized]
    public tk2dSprite sprite;
    [NonSerialized]
    public int sheetStartPos, sheetEndPos;

    private Coroutine animateLinealCoroutine;

    public void SetSpriteSheet(string spriteSourceName)
    {
        sprite = GetComponent<tk2dSprite>();
        // get sprite indices and assign them to our data vars
        sheetStartPos = sheetEndPos = sprite.spriteId;

        // The prefix is the current sprite name up to its last '/'; for a name without one,
        // LastIndexOf returns -1 and Remove throws.
        string gameEventName = sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.LastIndexOf('/'));
        int i = sheetStartPos + 1;
        // The do-while moves i forward before the first check, so the frame at start+1 is never
        // tested. The search stops at the end of the collection.
        do { i++; } while (i < sprite.Collection.spriteDefinitions.Length && sprite.Collection.spriteDefinitions[i].name.Contains(gameEventName));
        sheetEndPos = i - 1;
    }

    public void AnimateLineal(float duration, float startDelay = 0, bool reverse = false)
    {
        // Stopping the previous coroutine keeps two animations from stepping the same sprite.
        if (animateLinealCoroutine != null)
        {
            StopCoroutine(animateLinealCoroutine);
        }
        animateLinealCoroutine = StartCoroutine(AnimateLinealInternal(duration, startDelay, reverse));
    }

    public IEnumerator AnimateLinealInternal(float duration, float startDelay = 0, bool reverse = false)
    {
        yield return new WaitForSecondsRealtime(startDelay);

        // Each frame lasts duration divided by the number of steps, e.g. sprites 10 to 14 over 2
        // seconds change every 0.5 seconds.
        float timeToChangeSprite = duration / (sheetEndPos - sheetStartPos);

        int spriteIndex = reverse ? sheetEndPos : sheetStartPos;
        int endIndex = reverse ? sheetStartPos : sheetEndPos;
        sprite.SetSprite(spriteIndex);
        yield return new WaitForSecondsRealtime(timeToChangeSprite);

        // Steps from the current spriteId rather than a counter, and ends once the sprite reaches
        // endIndex.
        do
        {
            int nextSpriteIndex = reverse ? sprite.spriteId - 1 : sprite.spriteId + 1;
            sprite.SetSprite(nextSpriteIndex);
            yield return new WaitForSecondsRealtime(timeToChangeSprite);
        } while (sprite.spriteId != endIndex);
    }
}
