/*
 * Configures a single-row boss level whose pacing comes from a bar-by-bar switch. Init sets the
 * rank thresholds and the song list. LoadBigAssets stacks the city backdrop layers, orders them by
 * list position and keeps the two lit sign layers hidden. preactions sets tempo, row and effects
 * at bar 1, starts the music at bar 2, and then retimes or stops the oneshot loop at chosen bars.
 * The beep overrides light the club and cafe signs on the get and set cues and turn both off on
 * go.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using RDLevelEditor;

public class Level_Boss2Hard : LevelBase
{
    /// <summary>
    /// Lit versions of the two signs, held at alpha 0 except between the beep cues.
    /// </summary>
    private Background mClubSignOn;
    private Background mCafeSignOn;

    public Level_Boss2Hard(RDLevelData data) : base(data) {}
    
    public override void Init()
    {
        // Six descending lower bounds, from 100 down to 0.
        rankLowerBounds = new[]
        {
            100f,
            50f,
            35f,
            25f,
            8f,
            0f
        };
        
        // preactions plays songsUsed[0] at bar 2.
        songsUsed = new[]
        {
            "sndBoss2",
        };
    }

    public override IEnumerator LoadBigAssets()
    {
        // Use to add background before scene loads
        RDClass.Vfx.AddBg("Boss2_Background");
        RDClass.Vfx.AddBg("Boss2_Windows_and_Reflection", new[] { 0, 1, 2 }, .25f);
        RDClass.Vfx.AddBg("Boss2_Cloud_1", .1f);
        RDClass.Vfx.AddBg("Boss2_Cloud_2", .5f);
        RDClass.Vfx.AddBg("Boss2_Cloud_3", .2f);
        RDClass.Vfx.AddBg("Boss2_Cloud_4", .3f);
        RDClass.Vfx.AddBg("Boss2_Foreground");
        RDClass.Vfx.AddBg("Boss2_Club_Sign/1");
        RDClass.Vfx.AddBg("Boss2_Cafe_Sign/1");
        RDClass.Vfx.AddBg("Boss2_Lamppost_Glow",new[] {62,536870975,1073741887,-2147483585,-1610612673,-536870849,63,268435520,536870976,805306432,1073741888,1207959616,1342177344,1610612800,251670336,2815,256,256,256,256,256,-512,-257,-257,-257,511}, 9);
            
        // The lit sign layers are added after the unlit ones, and these are the references the
        // beep overrides change.
        mClubSignOn = RDClass.Vfx.AddBg("Boss2_Club_Sign/0");
        mCafeSignOn = RDClass.Vfx.AddBg("Boss2_Cafe_Sign/0");

        // Each background's order becomes its position in RDClass.Vfx.backgrounds: the first entry
        // gets 0, the next 1, and so on.
        int counter = 0;
        foreach (Background bg in RDClass.Vfx.backgrounds)
        {
            bg.SetBackgroundOrder(counter);
            counter++;
        }
        
        // Start invisible; BeepGet and BeepSet raise them to 1 and BeepGo drops them back.
        mClubSignOn.SetAlpha(0);
        mCafeSignOn.SetAlpha(0);
        
        yield return null;
    }

    /// <summary>
    /// Applies one of two preset looks to tkCam's bloom. ID 2 also enables color correction and
    /// sets the sprite glow to white at power 0.75. Both presets turn on room0's vignette, and any
    /// other ID changes nothing.
    /// </summary>
    private void SetBgStyle(int ID)
    {
        VideoBloom videoBloom = tkCam.GetComponent<VideoBloom>();
        ColorCorrectionCurves colCC = tkCam.GetComponent<ColorCorrectionCurves>();
        switch (ID)
        {
            case 1:
                // Set the bloom effect
                videoBloom.enabled = true;
                videoBloom.Tint = RDUtils.RGBAToColor(0xff6215ffu);
                videoBloom.Threshold = .4f;
                videoBloom.KernelSize = 59;
                videoBloom.MasterAmount = 2.18f;
                
                room0.SetVignette(true);
                break;
            case 2:
                // Set the color correction effect
                colCC.enabled = true;
                RDClass.Vfx.spriteGlowColor = Color.white.WithAlpha(1);
                RDClass.Vfx.spriteGlowPower = 0.75f;
                
                // Set the bloom effect
                videoBloom.enabled = true;
                videoBloom.Tint = RDUtils.RGBAToColor(0xee95e1ffu);
                videoBloom.Threshold = .24f;
                videoBloom.KernelSize = 42.9f;
                videoBloom.MasterAmount = .94f;
                videoBloom.MediumKernelScale = 1.9f;
                videoBloom.LargeKernelScale = 3.8f;
                
                room0.SetVignette(true);
                break;
            default:
                break;
        }
    }

    public override void preactions()
    {
        switch (conductor.barNumber)
        {
            case 1:
                // 155 BPM at 4 crotchets per bar; the song itself starts at bar 2.
                conductor.SetBPM(155f);
                conductor.crotchetsPerBar = 4;
                conductor.PlayNoSong(); // To play sounds and not songs
                
                game.MakeRow(RowType.Oneshot, 1, 0, Character.Farmer);
                rowEnt1.oneshotRowController.waveManager.waveType = WaveType.BoomAndRush;
                rowEnt1.y = 52f;
                game.OnBeatOneshotAndBeep(1, 1, 4, 1, 0, true, true);
                
                // Preset 2 is the one chosen here; no bar in this switch selects preset 1.
                SetBgStyle(2);
                
                // Louder audio lowers the vignette: volume s gives alpha 1 − s, so silence shows
                // it fully and s = 0.75 leaves 0.25.
                scrVolumeTracker.Add(new scrVolumeTracker.RDSetter<float>(
                    delegate(float s)
                    {
                        RDClass.Vfx.SetVignetteAlpha(1 - s, 0);
                    })
                    , 0, 1f);
                
                // From bar 1 on, each Hit also flashes the screen.
                scrExecuteOnHit.Add(() =>
                {
                    RDClass.Vfx.Flash(-1, 0.25f, 0.5f);
                }, HitType.Hit);
                break;
                
            case 2:
                this.PlayMusic(songsUsed[0]);
                break;
                
            case 5:
                // From here on, row 1's loop is retimed with ChangeLoopOneshotSimple. Cases marked
                // 2x pass 0.5 or 2/3 as the third argument, and most cases marked 1x pass 1.
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
            
            case 9:
                game.ChangeLoopOneshotSimple(1, 0, 2);
                // Stop wraps KillOneshot; here it gets 0.02, where the later stops pass 0.
                Stop(0.02f);
                break;
            
            case 18:
                Stop(0);
                break;
                
            case 24:
                game.ChangeLoopOneshotSimple(1, 0, 4);
                break;
                
            case 33:
                game.ChangeLoopOneshotSimple(1, 0, 2);
                break;
            
            case 42:
                Stop(0);
                break;
            
            case 48:
                game.ChangeLoopOneshotSimple(1, 0, 2, true, false); 
                break;
                
            case 51:
                game.ChangeLoopOneshotSimple(1, 0, 1, true, true); 
                break;
                
            case 53:
                game.ChangeLoopOneshotSimple(1, 0, 2); 
                break;
            
            
            case 56:
                // Before the lick
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true, false);
                break;
            
            case 57:
                // After the lick
                game.ChangeLoopOneshotSimple(1, 0, 2);
                break;
            
            case 60:
                // 2x
                game.ChangeLoopOneshotSimple(1, 1.33f, 2f / 3, true, false);
                break;
                
            case 61:
                // Before looking!
                game.ChangeLoopOneshotSimple(1, 0, 2, false, false);
                break;
                
            case 62:
                // After looking!
                game.ChangeLoopOneshotSimple(1, 0, 4);
                break;
                
            case 65:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
            
            case 66:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2, 1);
                break;
                
            case 67:
                // 2x
                game.ChangeLoopOneshotSimple(1, 1.33f, 2f / 3, true);
                break;
            
            case 69:
                // 1x
                game.ChangeLoopOneshotSimple(1, 0, 1, true);
                break;
                
            case 71:
                // Before looking!
                game.ChangeLoopOneshotSimple(1, 0, 2);
                break;
                
            case 73:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
            
            case 74:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2, 1);
                break;
                
            case 75:
                // 2x
                game.ChangeLoopOneshotSimple(1, 1.33f, 2f / 3, true);
                break;
            
            case 77:
                // 1x
                game.ChangeLoopOneshotSimple(1, 0, 1, true);
                break;
                
            case 79:
                game.ChangeLoopOneshotSimple(1, 0, 2);
                break;
                
            case 81:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
            
            case 82:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2, 1);
                break;
            
            case 83:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
                
            case 84:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2, 1);
                break;
                
            case 85:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
                
            case 86:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2, 1);
                break;
                
            case 87:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true, false);
                break;
            
            case 88:
                // 1x
                game.ChangeLoopOneshotSimple(1, 0, 2, false, true);
                break;
                
            case 89:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
                
            case 90:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2, 1);
                break;
            
            case 91:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2.08f, 0.5f, true);
                break;
            
            case 92:
                // 1x
                game.ChangeLoopOneshotSimple(1, 2.08f, 1);
                break;
                
            case 93:
                // 2x
                game.ChangeLoopOneshotSimple(1, 2, 0.5f, true);
                break;
            
            case 96:
                // After looking!
                game.ChangeLoopOneshotSimple(1, 0, 4);
                break;
            
            case 101:
                // Last scripted bar: the oneshot is stopped with no further retiming.
                Stop(0);
                break;
            
            default:
                // No action 
                break;
        }
    }
    
    // =========================================================================== 
    
    public override void BeepGet(float beepPeriod, bool fromTop = false, int[] rooms = null)
    {
        // Shows the lit club sign and points its shaderDataSource at the sign itself before
        // setting an additive tint. BeepSet and BeepGo write to the same shaderData.
        mClubSignOn.SetAlpha(1);
        mClubSignOn.shaderDataSource = mClubSignOn;
        mClubSignOn.shaderData.additiveColor = new Color(0, .2f, .1f, .5f);
    }
        
    public override void BeepSet(float beepPeriod, bool fromTop = false, int[] rooms = null)
    {
        // The club sign stays visible from BeepGet; here the cafe sign joins it and the club
        // sign's tint changes.
        mCafeSignOn.SetAlpha(1);
        mClubSignOn.shaderData.additiveColor = new Color(.2f, .1f, 0, .5f);
    }
        
    public override void BeepGo(float beepPeriod, bool fromTop = false, int[] rooms = null)
    {
        // Hides both lit signs and clears the club tint, so the next get cue starts from the unlit
        // state.
        mClubSignOn.SetAlpha(0);
        mCafeSignOn.SetAlpha(0);
        mClubSignOn.shaderData.additiveColor = Color.clear;
    }
    
        
    // =========================================================================== 
    
    public override void actions()
    {
    }
    
    // =========================================================================== 
    
    private void Stop(float beatnum)
    {
        // Kills the oneshot on row 1, passing beatnum straight through to KillOneshot.
        game.KillOneshot(1,beatnum);
    }
}
