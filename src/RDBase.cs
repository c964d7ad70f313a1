/*
 * Holds shared plumbing for game objects. RDBase gives MonoBehaviours shortcut accessors to scene
 * and manager singletons, local and world position components, and static helpers for object
 * lookup, sound, seasonal checks and the developer check. RDCalibration keeps the visual offset,
 * input offset, second-player input offset and latency in static fields; Setup loads them through
 * Persistence, and every change writes all four back. RDClass repeats the main accessors for
 * classes built on the DLL base instead of MonoBehaviour, and it shares RDBase's static Vfx.
 * RDBaseDllDummy supplies logging-style methods with empty bodies, so calls to them do nothing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using RDTools;

public class RDBase : RDBaseDllDummy
{
    public scrConductor conductor { get => scrConductor.instance; }
    public scnBase scnCurrent { get => scnBase.instance; }
    /// <summary>
    /// Both properties use as, so each one is null while the current scene is of another type.
    /// </summary>
    public scnGame game { get => scnBase.instance as scnGame; }
    public scnMenu menu { get => scnBase.instance as scnMenu; }
    public scnCLS cls { get => scnCLS.instance; }
    public scrGameManager gm { get => scrGameManager.instance; }
    public RDInk ink { get => scrGameManager.instance.inkDialogue; }
    public Camera mainCamera { get => scnBase.instance.wrldCamera; }
    public RDConstants gc { get => RDConstants.data; }
    public bool editorMode { get => RDLevelEditor.scnEditor.instance != null; }
    public RDLevelEditor.scnEditor editor { get => RDLevelEditor.scnEditor.instance; }

    public Rect guiRect { get => GC.GUIRect; }
    public string currentSceneName { get => SceneManager.GetActiveScene().name; }

    protected static DebugSettings debugSettings { get => DebugSettings.instance; }

    public PlatformHelper platformHelper { get => PlatformHelper.instance; }

    public World currentWorld
    {
        get
        {
            // Any scene that is neither a game nor a level select reports Calibration, and so does
            // having no scene instance at all.
            if (scnBase.instance is scnGame) return World.Game;
            else if (scnBase.instance is scnLevelSelect) return World.LevelSelect;
            else return World.Calibration;
        }
    }

    /// <summary>
    /// The global pair moves transform.position and the local pair moves transform.localPosition.
    /// Both return Vector3 copies, so each setter writes back a whole vector with one component
    /// replaced.
    /// </summary>
    public float xGlobal
    {
        get => transform.position.x;
        set => transform.position = transform.position.WithX(value);
    }
    public float yGlobal
    {
        get => transform.position.y;
        set => transform.position = transform.position.WithY(value);
    }
    public float x
    {
        get => transform.localPosition.x;
        set => transform.localPosition = transform.localPosition.WithX(value);
    }
    public float y
    {
        get => transform.localPosition.y;
        set => transform.localPosition = transform.localPosition.WithY(value);
    }

    // Static Methods

    public static GameObject CreateIfNotFound(string name, GameObject original = null)
    {
        // Returns an existing object with this name if one is found in the loaded scenes.
        // Otherwise it makes an empty object or a clone of original and parents it under the game
        // manager's container.
        var found = GameObject.Find(name);
        if (found != null) return found;

        var trg = original == null ? new GameObject(name) : GameObject.Instantiate(original);
        trg.transform.SetParent(scrGameManager.instance.parentContainer);
        return trg;
    }

    public static void ShowGUIText(string text)
    {
        GUI.Label(new Rect(0, 0, 200f, 200f), text);
    }

    public static void PlaySound(string sound, float volume = 1f, AudioMixerGroup group = null, float pitch = 1f, float pan = 0f)
    {
        scrConductor.PlayImmediately(sound, volume, group, pitch, pan);
    }

    public static bool IsHalloweenWeek()
    {
        // The window starts on a fixed day each year and runs for ten days, stopping just before
        // the end day. In one hard-coded year it runs four days longer.
        var now = DateTime.Now;
        var date = new DateTime(now.Year, 10, 24);
        var end = date.AddDays(10);
        if (System.DateTime.Now.Year == 2024)
        {
            end = end.AddDays(4);
        }

        return now >= date && now < end;
    }

    public static bool IsAprilFoolsDay()
    {
        var now = DateTime.Now;
        return now.Month == 4 && now.Day == 1;
    }
    
    /// <summary>
    /// Compared against the rich presence user ID in isDev.
    /// </summary>
    static long[] discordDevIDs = new long[]
    {
        292673382816677908,
        298722923626364928,
        305547529192472577,
        628595345798201355,
        348009971037765633,
        498533095541309470,
        221410634481401856,
        1079659511758983248,
        448560475987509268,
        503447721839951884,
        343597383730,
        347892351058,
        4294967297,
        4294967297,
        4294967297,
        4294967307,
        124554051588,
        120259084318,
        3,
        8589934593,
        4,
        25769803779,
        8589934599,
        4575657222465388544,
        4611686019496935424,
        4647714816524288000,
        1090519040,
        81604378625,
        12884901890,
        25769803780,
        34359738375,
        42949672969,
        77309411339,
        90194313232,
        94489280529,
        103079215127,
        85899345945,
    };

    static ulong[] steamDevIDs = new ulong[]
    {
        76561197998239313,
        76561198117167135
    };

    public static bool isDev
    {
        get
        {
            // NoPro forces false. Otherwise the result is true when any of these holds: the user's
            // ID is in either list, the app runs in the editor or a debug build, booth mode is on,
            // the branch name contains "internal", or the branch is one of the named branches.
            if (!debugSettings.NoPro)
            {
                if (!discordDevIDs.Contains(RichPresence.UserId)
                    && !steamDevIDs.Contains(SteamIntegration.userSteamID)
                    && Application.isEditor == false && Debug.isDebugBuild == false
                    && RDC.booth == false
                    && (GC.steamBranchName != null && !GC.steamBranchName.Contains("internal"))
                    && (GC.steamBranchName != "deephospital" && GC.steamBranchName != "five" && GC.steamBranchName != "alpha" && GC.steamBranchName != "hexa" && GC.steamBranchName != "review"))
                { return false; }
                else { return true; }
            }
            else { return false; }
        }
    }

    /// <summary>
    /// Static and shared. InvisibleEntity reads globalShaderData from it when it has no source of
    /// its own.
    /// </summary>
    public static scrVfxControl Vfx;

    public static bool appIsInSteamLibrary;

    public static Platform platform;
}

public class RDBaseDllDummy : MonoBehaviour
{

    public static void printem(object o) { }

    public static void printes(object o) { }

    public static void printesw(object o) { }

    public void printe(object o) { }

    public void printef(string o, params object[] args) { }

    public void printe_frame(object o) { }

    public void printw(object o) { }
}

public static class RDCalibration
{
    /// <summary>
    /// Sentinel meaning a value was never set. Setup and SetToPresets compare against it.
    /// </summary>
    public static int NotSet = 999;
    public static float latency;
    public static float calibration_v;
    public static float calibration_i;
    public static float calibration_i_P2_internal;  //* Field of calibration_i for "locked" Bonus/P2 input */
    public static void Setup()
    {
        // Presets apply only when the stored visual offset is still the sentinel. Latency is then
        // always replaced by the platform value and saved on its own, so a stored latency does not
        // survive a restart.
        Persistence.GetCalibrationValues(out calibration_v, out calibration_i, out calibration_i_P2_internal, out latency);
        // Check if a preset is saved
        if (calibration_v == NotSet)
        {
            SetToPresets(true);
        }
        
        SetLatencyToPlatform();
        Persistence.SetLatencyValue(latency);
    }
    public static float calibration_i_P2
    {
        get
        {
            // When separate P2 calibration is off, the second player shares calibration_i, so
            // calibration_i_P2_internal is read only while the flag is on.
            if (GC.d_separateP2Calibration) return calibration_i_P2_internal;
            return calibration_i;
        }
    }
    public static void SetLatencyToPlatform()
    {
        // Android and iPhone get 1, and every other platform gets 0.6, Switch included.
        float new_latency = 0.6f;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) new_latency = 1f;
        
        latency = new_latency;
    }
    public static void SetToPresets(bool slam, bool saveOnlyVisualOffset = false)
    {
        // Kept so that saveOnlyVisualOffset can restore the input offset after the presets
        // overwrite it.
        float old_calibration_i = calibration_i;
        if (Application.platform == RuntimePlatform.OSXPlayer
        || Application.platform == RuntimePlatform.OSXEditor)
        {
            calibration_v = 0.02f;
            latency = 0.6f;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            calibration_v = 0.09f;
            latency = 0.6f;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            calibration_v = 0.23f;
            calibration_i = 0.23f;
            latency = 1f;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            calibration_v = 0.05f;
            calibration_i = 0.07f;
            latency = 1f;
        }
        else if (Application.platform == RuntimePlatform.Switch)
        {
            Debug.Log("Calibration set to Nintendo Switch (non-docked) defaults.");
            calibration_v = 0.04f;
            calibration_i = 0.06f;
            latency = 1f;
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX)
            {
                calibration_v = 0.02f;
                latency = 0.6f;
            }
            else
            {
                calibration_v = 0.09f;
                latency = 0.6f;
            }
        }
        else
        {
            calibration_v = 0.09f;
            latency = 0.6f;
        }
        
        // On platforms that are neither mobile nor Switch, the input offset follows the visual
        // one, plus 0.03 when slam is set. For example, Windows with slam gives 0.09 + 0.03 =
        // 0.12, and macOS without slam gives 0.02.
        if (!scnBase.isMobile && Application.platform != RuntimePlatform.Switch)
        {
            calibration_i = calibration_v + (slam ? 0.03f : 0f);
        }

        // Handles the case where the branches above left the input offset at the sentinel, such as
        // a desktop where isMobile reports true, by using the same formula.
        if (calibration_i == NotSet)
        {
            Debug.Log("CHECK YOUR isMOBILE FLAG ISNT RETURN TRUE CUZ THIS SHOULD NOT BE HAPPENING ON DESKTOPS");
            calibration_i = calibration_v + (slam ? 0.03f : 0f);
        }

        if (saveOnlyVisualOffset) calibration_i = old_calibration_i;

        // The second player's offset is reset to match the first, even when only the visual offset
        // was meant to change.
        calibration_i_P2_internal = calibration_i;

        Save();
    }
    public static void IncreaseCalibration(bool finer = false)
    {
        // Steps are 0.01, or 0.001 when finer is set. No range is enforced, and each change is
        // saved at once.
        calibration_i += finer ? 0.001f : 0.01f;
        Save();
    }

    public static void DecreaseCalibration(bool finer = false)
    {
        calibration_i -= finer ? 0.001f : 0.01f;
        Save();
    }

    public static void IncreaseCalibrationP2()
    {
        calibration_i_P2_internal += 0.01f;
        Save();
    }

    public static void DecreaseCalibrationP2()
    {
        calibration_i_P2_internal -= 0.01f;
        Save();
    }

    public static void IncreaseLatency()
    {
        latency += 0.1f;
        Save();
    }

    public static void DecreaseLatency()
    {
        latency -= 0.1f;
        Save();
    }

    public static void IncreaseCalibrationV()
    {
        calibration_v += 0.01f;
        Save();
    }

    public static void DecreaseCalibrationV()
    {
        calibration_v -= 0.01f;
        Save();
    }

    public static void Save()
    {
        Persistence.SetCalibrationValues(calibration_v, calibration_i, calibration_i_P2_internal, latency);
    }
    public static void SetToDefaultCalibrationValues(int defaultValue = 0)
    {
        // Only 1 (slam) and 2 (tap) change anything; 0 and any other value leave the calibration
        // untouched.
        if (defaultValue == 1)  // Default to slam
        {
            SetToPresets(true);
        }
        if (defaultValue == 2)  // Default to tap
        {
            SetToPresets(false);
        }
    }
}

/// <summary>
/// RDClass is defined so that scripts in "scriptsAll" is compatible with the DLL version.
/// As such, scripts in "scriptsAll" does NOT depend directly to scripts in "scripts".
/// </summary>
public class RDClass : RDTools.RDClassDll
{
    public scrConductor conductor { get => scrConductor.instance; }
    public scnBase wrldBase { get => scnBase.instance; }
    public scnGame game { get => scnBase.instance as scnGame; }
    public scrGameManager gm { get => scrGameManager.instance; }
    public RDInk ink { get => scrGameManager.instance.inkDialogue; }
    /// <summary>
    /// Forwards to RDBase's static field, so both class families see the same instance.
    /// </summary>
    public static scrVfxControl Vfx { get => RDBase.Vfx; }
    public RDConstants gc { get => RDConstants.data; }
    public bool editorMode { get => RDLevelEditor.scnEditor.instance != null; }
    protected static DebugSettings debugSettings { get => DebugSettings.instance; }

    public RDLevelEditor.scnEditor editor { get => RDLevelEditor.scnEditor.instance; }

    public PlatformHelper platformHelper { get => PlatformHelper.instance; }
}
