/*
 * A plain value bundle for one background layer: the tk2d sprite collection and sprite name, its
 * scale, velocity and render queue, tiling and camera-following flags, room index, frame animation
 * and frame rate, beat-following type, and whether it is drawn as foreground.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using RDLevelEditor;
using RDTools;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public struct BackgroundData
{
    public tk2dSpriteCollectionData spriteCollectionData;

    public string spriteName;

    public Vector3 scale;

    public Vector2 velocity;

    public int renderQueue;

    public bool fixedPosition;

    public bool forceTiling;

    public TileType tileType;

    public bool followCamera;

    public int room;

    public bool animatedFrames;

    public float fps;

    public FollowBeatType followBeatType;

    public bool isForeground;
}
