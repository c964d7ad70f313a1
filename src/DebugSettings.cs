/*
 * Holds debug and test toggles in one shared static instance, each behind a property whose setter
 * stores the new value and then calls Save. A few setters act on something else first: PaigeStays
 * passes the value to Persistence, PauseOnFocusLost sets Application.runInBackground and
 * UnlimitedFramerate sets the target frame rate. Getters only return the stored field, so reading
 * a value never touches Persistence or the engine.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using RDTools;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Application = UnityEngine.Application;

public class DebugSettings
{
    /// <summary>
    /// Created when the class is first used, with the field initializers as starting values: every
    /// bool is false except beatSounds and pauseOnFocusLost, and windowMovement takes its enum
    /// default.
    /// </summary>
    public static readonly DebugSettings instance = new DebugSettings();

    [SerializeField] private bool debug;

    [SerializeField]
    private bool beatSounds = true;

    [SerializeField]
    private bool pauseOnFocusLost = true;

    [SerializeField]
    private bool noPro;

    [SerializeField]
    private bool auto;

    [SerializeField]
    private bool forceNoSteamworks;

    [SerializeField]
    private bool instantDialogue;

    [SerializeField]
    private bool skipMenuTransitions;

    [SerializeField]
    private bool paigeStays;

    [SerializeField]
    private bool debugAmbience;

    [SerializeField]
    private bool runningOnSteamDeck;

    [SerializeField]
    private bool giveAchievements;

    [SerializeField]
    private WindowMovement windowMovement;

    [SerializeField]
    private bool unlimitedFramerate;

    /// <summary>
    /// No setter compares the new value with the old one, so assigning the current value again
    /// still calls Save.
    /// </summary>
    public bool Debug
    {
        get => debug;
        set
        {
            debug = value;
            Save();
        }
    }

    public bool NoPro
    {
        get => noPro;
        set
        {
            noPro = value;
            Save();
        }
    }

    public bool Auto
    {
        get => auto;
        set
        {
            auto = value;
            Save();
        }
    }

    public bool BeatSounds
    {
        get => beatSounds;
        set
        {
            beatSounds = value;
            Save();
        }
    }

    public bool ForceNoSteamworks
    {
        get => forceNoSteamworks;
        set
        {
            forceNoSteamworks = value;
            Save();
        }
    }

    public bool InstantDialogue
    {
        get => instantDialogue;
        set
        {
            instantDialogue = value;
            Save();
        }
    }

    public bool SkipMenuTransitions
    {
        get => skipMenuTransitions;
        set
        {
            skipMenuTransitions = value;
            Save();
        }
    }

    public bool PaigeStays
    {
        get => paigeStays;
        set
        {
            // Persistence is updated before the local field, while the getter reads only the local
            // field, so the two agree only when the value is changed through this setter.
            Persistence.SetPaigeEnding(value);
            paigeStays = value;
            Save();
        }
    }

    public bool DebugAmbience
    {
        get => debugAmbience;
        set
        {
            debugAmbience = value;
            Save();
        }
    }

    public bool RunningOnSteamDeck
    {
        get => runningOnSteamDeck;
        set
        {
            runningOnSteamDeck = value;
            Save();
        }
    }

    public bool GiveAchievements
    {
        get => giveAchievements;
        set
        {
            giveAchievements = value;
            Save();
        }
    }

    public WindowMovement WindowMovement
    {
        get => windowMovement;
        set
        {
            windowMovement = value;
            Save();
        }
    }

    public bool PauseOnFocusLost
    {
        get => pauseOnFocusLost;
        set
        {
            // The two settings are inverses: true here sets runInBackground to false, so Unity
            // stops updating the player while the window lacks focus.
            Application.runInBackground = !value;
            pauseOnFocusLost = value;
            Save();
        }
    }

    public bool UnlimitedFramerate
    {
        get => unlimitedFramerate;
        set
        {
            // True asks for 10000 frames per second, which in practice lifts the cap; false sets a
            // fixed cap of 120.
            Application.targetFrameRate = value ? 10000 : 120;
            unlimitedFramerate = value;
            Save();
        }
    }

    /// <summary>
    /// Every setter calls this with no argument, so saveAsText is always true on those paths.
    /// </summary>
    private void Save(bool saveAsText = true)
    {
    }
}
