/*
 * Scripts an intro credits level bar by bar. Init sets the song, rank bounds and room flags, and
 * LoadBigAssets creates a hidden noise background, preloads themes and effects, and loads the
 * credits names asset. preactions creates row 1 at bar 1 and then reshapes its beat pattern at set
 * bars, while actions schedules masked title text, switches themes, characters, credits and zoom
 * effects, and ends at bar 42. Bar 1 of preactions must run before bar 5 of actions, which deletes
 * the volume tracker created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class Level_OpeningCreds : LevelBase
{
    private Background noise;
    private RDCreditsNames credits;
    
    private const int BLNormal = 1;
    private const int BLHalftime = 2;
    
    /// <summary>
    /// Named bar numbers that serve as cases in the preactions and actions switches.
    /// </summary>
    private const int BarVerse1 = 5;
    private const int BarHalftime = 13;
    private const int BarVerse2 = 25;
    private const int BarVerse2Infinite = 33;
    private const int BarGameOver = 41;
    
    private const int BLVerse1 = 1;
    private const int BLVerse2 = 2;
    private const int BLBridge = 8;
    private const int BLChorus1 = 5;
    
    private const int BarChorus = 21;
    private const int BarPrechorus1 = 13;
    private const int BarChorusSnare = 25;
    private const int BarBridge = 29;
    private const int BarPrechorus2 = 37;
    private const int BarChorus2 = 45;
    private const int BarChorus2Snare = 49;

    /// <summary>
    /// Holds the first overlay tracker from bar 1 so that bar 5 can delete it.
    /// </summary>
    private scrVolumeTracker volTracker1;

    public Level_OpeningCreds(RDLevelEditor.RDLevelData data) : base(data)
    {
    }

    public override void Init()
    {
        // songsUsed[0] is the track played at bar 1.
        songsUsed = new[] {"sndOpeningCredits" };
        // Six bounds, each built from a raw 32-bit pattern with Int32BitsToSingle; the first five
        // use one pattern and the last uses another.
        rankLowerBounds = new[]
        {
            BitConverter.Int32BitsToSingle(-131073), BitConverter.Int32BitsToSingle(-131073),
            BitConverter.Int32BitsToSingle(-131073), BitConverter.Int32BitsToSingle(-131073),
            BitConverter.Int32BitsToSingle(-131073), BitConverter.Int32BitsToSingle(-65537)
        };
        multiroom = true;
        fullResolutionRenderTextures = true;
        heartExplodeType = HeartExplodeType.GatherAndCeil;
        isOneRowButNotBoss = true;
        levelType = LevelType.Intro;
    }

    public override IEnumerator LoadBigAssets()
    {
        base.LoadBigAssets();
        room0.PreloadFX();
        // The noise background is created hidden. preactions makes it visible at bar 1 and actions
        // hides it again at bar 5.
        noise = RDClass.Vfx.AddBg("Noise", new[] { 52, 53, 54, 55 }, 60f, 0f, 0f, true);
        noise.visible = false;
        RDClass.Vfx.spriteGlowColor = Color.white.WithAlpha(1f);
        RDClass.Vfx.spriteGlowPower = 0.75f;
        
        room0.LoadLightStrip();
        
        // Preloads the eight themes that actions shows from bar 13 through bar 24.
        PreloadTheme(RDTheme.Rooftop);
        PreloadTheme(RDTheme.InsomniacNight);
        PreloadTheme(RDTheme.Intimate);
        PreloadTheme(RDTheme.NeonMuseum);
        PreloadTheme(RDTheme.Matrix);
        PreloadTheme(RDTheme.OrientalTechno);
        PreloadTheme(RDTheme.InsomniacDay);
        PreloadTheme(RDTheme.PoliticiansRally);
        // PreloadFX is called again after preloadedVFX is set so that ShakeOnHeartBeat, added at
        // bar 13, is loaded in advance.
        room0.preloadedVFX = new List<RDThemeFX>{
            RDThemeFX.ShakeOnHeartBeat};
        room0.PreloadFX();
        
        // The credits object whose ShowThis and HideAll calls run from bar 17 to bar 24.
        credits = LoadLevelAsset<RDCreditsNames>();
        yield return null;
    }

    public override void preactions()
    {
        // Reshapes row 1's beats bar by bar. Bar 5 sets a reverb clap and a classic on-beat. Bar
        // 13 turns that off and adds single beats, repeated at bars 15, 17 and 19. Bars 21 to 23
        // add one beat with third argument 0.5, and bar 24 adds two at 0.25. Bar 25 turns the
        // on-beat back on, and bar 41 turns it off.
        switch (conductor.barNumber)
        {
            case BarVerse1:
                RDGameSounds.Set(GameSoundType.ClapSoundP1Classic, "sndReverbClap", -1000f, -1000f, -1000f);
                game.OnBeatClassic(1, 1, 0f, 0.5f, 1, SwingBeatType.Normal, false);
                break;
            case BarHalftime:
                game.OffBeat(1);
                game.AddBeat(1, 0f, 1f);
                break;
            case 15:
            case 17:
            case 19:
                game.AddBeat(1, 0f, 1f);
                break;
            case 21:
            case 22:
            case 23:
                game.AddBeat(1, 0f, 0.5f);
                break;
            case 24:
                game.AddBeat(1, 0f, 0.25f);
                game.AddBeat(1, 2f, 0.25f);
                break;
            case BarVerse2:
                game.OnBeat(1);
                break;
            case BarGameOver:
                game.OffBeat(1);
                break;

        }

        // The setup runs after the switch, which has no case for bar 1.
        if (conductor.barNumber == 1)
        {
            // pre-actions
            RDClass.Vfx.GetRoomOverlay(0).SetColor(Color.black);
            // Maps the tracked level s to overlay alpha 1 − s, so s = 0.25 leaves the black
            // overlay at 0.75 alpha.
            volTracker1 = scrVolumeTracker.Add(delegate(float s)
            {
                RDClass.Vfx.GetRoomOverlay(0).alpha = 1f - s;
            }, 0.5f, 1f);
            scrVolumeTracker.Add(delegate(float s)
            {
                RDClass.Vfx.SetVignetteAlpha(1f - s);
            }, 0f, 1f);
            room0.showTextAboveBeatboxes = true;
            noise.visible = true;
            room0.SetVignette(true);
            game.textMaskTexture.texture = room0.camera.targetTexture;
            game.textMaskTexture.texture = tkCam.targetTexture;
            room0.kaleidoscopeModeEmbers = true;
            conductor.SetBPM(94f);
            PlayMusic(songsUsed[0]);
            conductor.crotchetsPerBar = 4;
            // Row 1 must exist before rows[1].rowSound is assigned, which is why this call comes
            // first.
            game.MakeRow(RowType.Classic, 1, 0.5f, Character.Samurai, RDPlayer.P1, RDPlayer.P1);
            conductor.visualBeatLengthMultiplier = 1f;
            rows[1].rowSound = "sndShaker";
            scrVolumeTracker.Add(delegate(float s)
            {
                RDClass.Vfx.scrollYMultiplier = s;
            }, 0.1f, 6f);
            scrVolumeTracker.Add(delegate(float s)
            {
                // Noise alpha follows the tracked level scaled by gc.noiseMultiplier.
                noise.SetAlpha(s * gc.noiseMultiplier);
            }, 0f, 5f);
        }
    }

    public override void actions()
    {
        switch (conductor.barNumber)
        {
            case 1:
                // Each text change is scheduled at a beat offset within the bar, so the title
                // builds up between beats 0 and 2.5.
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("NEON       ", 28);},
                    0);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("NEON       \n", 28);},
                    0.25f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("NEON FOX\n", 28);},
                    1);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("NEON FOX\nSTUDIO", 28);},
                    1.75f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("PRESENT", 15);},
                    2.5f);
                break;
            case 2:
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("RHYTHM DOCTOR", 70, 1000, true); },
                    0);
                break;
            case 3:
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("", 28); },
                    0);
                // A black foreground cutout is added on the HUD layer at bar 3.
                RDClass.Vfx.AddObstruction("StarboyCutoutSpace", 0f, 4f)
                    .SetColor(Color.black)
                    .SetBackgroundOrder(10)
                    .SetLayer(GC.GameHUDLayer)
                    .SetForeground(true)
                    .SetScale(1);
                break;
            case 4:
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\n", 32); },
                    0);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\n", 32); },
                    0.5f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\nREADY", 32); },
                    1.5f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\nREADY", 32); },
                    2.0f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("", 28); },
                    4);
                // inc is 0, so every flicker size below works out to 32. Between beats 3 and 3.8
                // the text alternates with "[blank]" at that size.
                int inc = 0;
                int basesize = 32;
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\nREADY", basesize); },
                    3);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("[blank]", basesize); },
                    3.05f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\nREADY", basesize + inc); },
                    3.25f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("[blank]", basesize+inc); },
                    3.3f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\nREADY", basesize + 2*inc); },
                    3.5f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("[blank]", basesize + 2*inc); },
                    3.55f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("GET\nREADY", basesize + 3*inc); },
                    3.75f);
                scrExecuteOnCertainBeat.Add(
                    delegate { RDClass.Vfx.ShowMaskedText("[blank]", basesize+ 3*inc); },
                    3.8f);
                break;
            case BarVerse1:
                RDClass.Vfx.Flash();
                ShowThemeBackgrounds(RDTheme.CrossesStraight);
                noise.visible = false;
                // Requires bar 1 of preactions to have set volTracker1.
                volTracker1.Delete(1);
                SetUpFlashMarginFeedback(RowType.Classic);
                break;
            case 9:
                ShowThemeBackgrounds(RDTheme.CubesFallingNiceBlue);
                RDClass.Vfx.SetSpriteMode(SpriteMode.Silhouette, Color.black);
                break;
            case BarHalftime:
                AddThemeFX(RDThemeFX.BassDropOnHit);
                AddThemeFX(RDThemeFX.ShakeOnHeartBeat);
                RDClass.Vfx.Flash();
                // Margin flash feedback, set up at bar 5, is turned off here at the halftime
                // switch to the Matrix theme.
                MarginFlashFeedback(false);
                ShowThemeBackgrounds(RDTheme.Matrix);
                RDClass.Vfx.SetSpriteMode(SpriteMode.Silhouette, Color.white);
                RDClass.Vfx.spriteGlowColor = Color.white.WithAlpha(1f);
                RDClass.Vfx.spriteGlowPower = 0.75f;
                break;
            case BarVerse2Infinite:
                RDClass.Vfx.Flash();
                // Infinite zoom starts at bar 33 with a beat-synced pulse curve. Bar 37 switches
                // to an unsynced linear curve at speed 2, bars 39 and 40 raise it to 3, and bar 41
                // turns the zoom off.
                RDClass.Vfx.infiniteZoom = true;
                RDClass.Vfx.sevenBeatArmy.beatSynced = true;
                RDClass.Vfx.sevenBeatArmy.borderOffset = -0.33f;
                RDClass.Vfx.sevenBeatArmy.factor = 5f;
                RDClass.Vfx.sevenBeatArmy.curve = gc.curveInfiniteZoomPulse;
                RDClass.Vfx.sevenBeatArmy.speed = 1f;
                break;
            case 37:
                RDClass.Vfx.Flash();
                RDClass.Vfx.sevenBeatArmy.beatSynced = false;
                RDClass.Vfx.sevenBeatArmy.borderOffset = -0.33f;
                RDClass.Vfx.sevenBeatArmy.factor = 5f; 
                RDClass.Vfx.sevenBeatArmy.curve = gc.curveLinear;
                RDClass.Vfx.sevenBeatArmy.speed = 2f;
                // Visual speed steps 2, 2, 3 across bars 37, 39 and 40, then drops to 0.5 at bar
                // 41.
                game.SetVisualSpeed(2.0f);
                break;
            case 39:
                game.SetVisualSpeed(2.0f);
                RDClass.Vfx.sevenBeatArmy.speed = 3.0f;
                break;
            case 40:
                game.SetVisualSpeed(3f);
                RDClass.Vfx.sevenBeatArmy.speed = 3.0f;
                break;
            case BarGameOver:
                RDClass.Vfx.Flash();
                RDClass.Vfx.infiniteZoom = false;
                // Row 1 is removed at bar 41, one bar before the level finishes.
                game.DeleteRow(1, 0f, true, false);
                game.SetVisualSpeed(0.5f);
                break;
            // From bar 15 to bar 24, each listed bar swaps row 1's character, mostly along with a
            // theme and a credit.
            case 15:
                rowEnt1.ChangeCharacter(Character.Barista, false);
                break;
            case 17:
                RDClass.Vfx.Flash();
                RDClass.Vfx.SetSpriteMode(SpriteMode.None, Color.white);
                rowEnt1.ChangeCharacter(Character.Paige, false);
                ShowThemeBackgrounds(RDTheme.Rooftop);
                Vector3 pos = new Vector3(0f, gc.opening_rooftopYDistance, 0f);
                Transform t1 = room0.rowContainer;
                // The row container moves by the same Y distance relative to its current position,
                // while the background camera moves to an absolute Y. Bar 19 resets only the
                // camera.
                Vector3 pos2 = new Vector3(t1.localPosition.x, t1.localPosition.y + gc.opening_rooftopYDistance, 0);
                
                room0.backgroundContainerCamera.DOLocalMove(pos, gc.opening_rooftopYDuration)
                    .SetEase(gc.opening_rooftopYEase);
                t1.DOLocalMove(pos2, gc.opening_rooftopYDuration)
                    .SetEase(gc.opening_rooftopYEase);
                
                credits.ShowThis(credits.winston);
                // The ember tint comes from a packed RGBA hex value.
                room0.emberBloom.Tint = RDUtils.RGBAToColor(0xDA2800FF);
                break;
            case 19:
                room0.backgroundContainerCamera.localPosition = Vector2.zero;
                ShowThemeBackgrounds(RDTheme.InsomniacNight);
                 credits.ShowThis(credits.hafiz);
                rowEnt1.ChangeCharacter(Character.SamuraiBoss, false);
                break;
            case 21:
                ShowThemeBackgrounds(RDTheme.OrientalTechno);
                credits.ShowThis(credits.giacomo);
                rowEnt1.ChangeCharacter(Character.Samurai, false);
                break;
            case 22:
                ShowThemeBackgrounds(RDTheme.PoliticiansRally);
                credits.ShowThis(credits.ashley);
                rowEnt1.ChangeCharacter(Character.Politician, false);
                break;
            case 23:
                ShowThemeBackgrounds(RDTheme.Intimate);
                credits.HideAll();
                rowEnt1.ChangeCharacter(Character.Boy, false);
                break;
            case 24:
                ShowThemeBackgrounds(RDTheme.NeonMuseum);
                credits.ShowThis(credits.alberto);
                rowEnt1.ChangeCharacter(Character.HoodieBoy, false);
                // Within bar 24, beat 2 switches theme, hides credits and swaps the character with
                // the vertical strip on, and beat 3.5 turns the strip off.
                scrExecuteOnCertainBeat.Add(delegate
                {
                    ShowThemeBackgrounds(RDTheme.InsomniacDay);
                    credits.HideAll();
                    rowEnt1.ChangeCharacter(Character.SamuraiBoss, false);
                    room0.beatboxVerticalStrip = true;
                }, 2f);
                scrExecuteOnCertainBeat.Add(delegate
                {
                    room0.beatboxVerticalStrip = false;
                }, 3.5f);
                break;
            case BarVerse2:
                RDClass.Vfx.Flash();
                ShowThemeBackgrounds(RDTheme.CrossesFalling);
                rowEnt1.ChangeCharacter(Character.Samurai, false);
                break;
            case 42:
                // Bar 42 falls after the last game-over bar, so the level ends here.
                FinishOpeningCreds();
                break;
        }
    }

    public void FinishOpeningCreds()
    {
        // Fades out over 0.5, then one second later saves mistakes data and returns to level
        // select.
        RDClass.Vfx.FadeOut(0.5f);
        DOVirtual.DelayedCall(1, delegate
        {
            game.mistakesManager.SaveMistakesData();
            scnBase.GoToLevelSelect();
        });
    }
}
