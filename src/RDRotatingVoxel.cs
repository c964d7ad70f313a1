/*
 * Spins one of several voxel models about its vertical axis and mirrors the owning room's camera
 * onto a separate kaleidoscope camera. Each frame Update copies the room camera's background
 * colour to the kaleidoscope camera and advances a shared angle, applying it only to the pivot of
 * the active mode, while LateUpdate matches the kaleidoscope camera's enabled flag to the room
 * camera's. SetVoxelMode resets every pivot, picks a speed multiplier, toggles bloom and shows
 * only the model for the new mode; cubes and falling baseballs are switched separately.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class RDRotatingVoxel : MonoBehaviour
{
    public float speed;
    public float angle;
    /// <summary>
    /// Set by SetVoxelMode: 0.5 for ZenGarden, 2 for Baseball, 1 otherwise.
    /// </summary>
    private float speedMult = 1f;
    public RotatingVoxelMode voxelMode;
    public RDRoom room;
    public Camera kaleidoCam;
    public VideoBloom bloomComp;
    public Transform pivot;
    public GameObject heartWhole;
    public GameObject heartHalf;
    public GameObject baseball;
    public Transform baseballPivot;
    public GameObject zenGarden;
    public Transform zenPivot;
    public GameObject cubes;
    public GameObject fallingBaseballs;

    private void Update()
    {
        SetBgColor(room.camera.backgroundColor);
        // angle grows by speed times speedMult degrees per second, e.g. speed 90 in ZenGarden
        // gives 45 degrees per second.
        angle += Time.deltaTime * speed * speedMult;
        if (voxelMode == RotatingVoxelMode.ZenGarden)
        {
            zenPivot.localRotation = Quaternion.Euler(0, angle, 0);
        }
        else if (voxelMode == RotatingVoxelMode.Baseball)
        {
            baseballPivot.localRotation = Quaternion.Euler(0, angle, 0);
        }
        else
        {
            pivot.localRotation = Quaternion.Euler(0, angle, 0);
        }
    }

    private void LateUpdate()
    {
        kaleidoCam.enabled = room.camera.enabled;
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public void SetVoxelMode(RotatingVoxelMode newMode)
    {
        bool oldIsHeart = voxelMode == RotatingVoxelMode.BrokenHeart || voxelMode == RotatingVoxelMode.Heart;
        bool newIsHeart = newMode == RotatingVoxelMode.BrokenHeart || newMode == RotatingVoxelMode.Heart;
        // Zeroes angle and all three pivots, so the new model starts from a neutral pose.
        ResetRotation();
        speedMult = newMode == RotatingVoxelMode.ZenGarden ? 0.5f : newMode == RotatingVoxelMode.Baseball ? 2 : 1;
        // Bloom turns on only when entering a heart mode from a non-heart mode; going from Heart
        // to BrokenHeart leaves it as it was.
        if (newIsHeart)
        {
            if (!oldIsHeart)
            {
                bloomComp.enabled = true;
            }
        }
        else
        {
            bloomComp.enabled = false;
        }
        voxelMode = newMode;
        heartWhole.SetActive(voxelMode == RotatingVoxelMode.Heart);
        heartHalf.SetActive(voxelMode == RotatingVoxelMode.BrokenHeart);
        zenGarden.SetActive(voxelMode == RotatingVoxelMode.ZenGarden);
        baseball.SetActive(voxelMode == RotatingVoxelMode.Baseball);
    }
    
    public void SetBgColor(Color color)
    {
        kaleidoCam.backgroundColor = color;
    }

    public void ResetRotation()
    {
        pivot.localRotation = Quaternion.identity;
        zenPivot.localRotation = Quaternion.identity;
        baseballPivot.localRotation = Quaternion.identity;
        angle = 0;
    }

    public void SetCubeMode(bool enableCubes)
    {
        cubes.SetActive(enableCubes);
    }
    
    public void SetFallingBaseballs(bool enableBaseballs)
    {
        fallingBaseballs.SetActive(enableBaseballs);
    }
}
