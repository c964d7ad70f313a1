/*
 * A level whose constructor only passes data to LevelBase; its init and per-bar hooks are empty.
 */
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;


public class Level_MyLevel : LevelBase
{
    public Level_MyLevel(RDLevelData data) : base(data) { }

    public override void Init()
    {
    }

    public override void preactions()
    {
    }

    public override void actions()
    {
    }
}
