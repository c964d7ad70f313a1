/*
 * A serializable pairing of a sprite with a color for a button.
 */
using System;
using UnityEngine;

[Serializable]
public struct ButtonInfo
{
    public Sprite sprite;

    public Color color;
}
