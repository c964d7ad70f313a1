/*
 * Runs a boss level scripted bar by bar on top of LevelBase. Init and LoadBigAssets load and place
 * the boss text, three coffee-shop instances, the hoodie ward and the main ward, and count the
 * level's beat events. preactions and actions then switch on conductor.barNumber to show, hide and
 * animate these props. From bar 91 a per-frame callback scrolls the room3 camera at
 * room3CamScrollX and wraps the main ward in 510-unit steps so it reads as endless. The public
 * Room and CoffeeShop methods let level events steer scroll speed, doors, night transitions and
 * bloom, and FailLevel replaces the normal failure with a timed game-over sequence.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RDTools;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine.Events;
using Random = System.Random;
using Object = UnityEngine.Object;

public class Level_Boss2Booth : LevelBase
{
    public Level_Boss2Booth(RDLevelData data) : base(data) {}

    /// <summary>
    /// Incremented by the hit callback that actions registers at bar 3.
    /// </summary>
    public int notesHitCorrectly = 0;
    public int notesMissed = 0;
    /// <summary>
    /// Filled in LoadBigAssets with the number of oneshot, classic and free-time beat events in the
    /// level data.
    /// </summary>
    public int notesCount = 0;

    private GameObject hoodieWard;

    private RDMainWard mainWard;
    private float mainWardStartX;
    /// <summary>
    /// LateUpdate2 subtracts this from the main ward's x to get the edge that the seamless loop
    /// compares with the camera's x.
    /// </summary>
    private const float mainWardOffsetX = 1205f;
    
    // seamless loop width
    private const float seamlessWidth = 510f;

    private RDBossStageText bossText;

    private RDCoffeeShop coffeeShopBg;
    private RDCoffeeShop coffeeShopFg;
    private RDCoffeeShop coffeeShopIntro;
    
    private VideoBloom videoBloom;
    
    /// <summary>
    /// A z of -1000 marks that no camera position has been captured yet. The first call to
    /// Room2CamScrollX or Room3CamScrollX stores one. Nothing sets z back to -1000, so later calls
    /// keep that first position.
    /// </summary>
    private Vector3 originalPos = new Vector3(0, 0, -1000);
    
    /// <summary>
    /// Static, so it outlives this level instance. When true, bar 1 starts both rows with partly
    /// cracked hearts.
    /// </summary>
    public static bool passedCheckpoint = false;

    /// <summary>
    /// Per-frame scroll speed for the room3 camera, written by both scroll setters. While it is 0,
    /// LateUpdate2 returns without moving anything.
    /// </summary>
    private float room3CamScrollX = 0;

    public override void Init()
    {
        base.Init();
        
        // load our assets
        bossText = LoadLevelAsset<RDBossStageText>();

        // position
        bossText.transform.LocalMoveX(9000 + RDClass.Vfx.hudCamera.RDFullNativeResolution().x * 0.5f);
        bossText.transform.LocalMoveY(99);
        bossText.transform.LocalMoveZ(20);

        // coffee shop (split into background and foreground)
        coffeeShopBg = LoadLevelAsset<RDCoffeeShop>();
        // The background copy is shifted two RoomsXOffset widths right. The foreground copy below
        // is placed one more RoomsXOffset beyond the background's new x, not beyond its own.
        coffeeShopBg.transform.MoveX(coffeeShopBg.transform.position.x + RDRoom.RoomsXOffset + RDRoom.RoomsXOffset);
        coffeeShopBg.OnlyBackground();
        
        coffeeShopFg = LoadLevelAsset<RDCoffeeShop>();
        coffeeShopFg.transform.MoveX(coffeeShopBg.transform.position.x + RDRoom.RoomsXOffset);
        coffeeShopFg.OnlyForeground();
        // Both room3 copies start inactive until EnableRoom3CoffeeShop shows them.
        DisableRoom3CoffeeShop(); // hidden until needed
        
        // intro coffee shop
        coffeeShopIntro = LoadLevelAsset<RDCoffeeShop>();
        coffeeShopIntro.transform.MoveX(coffeeShopIntro.transform.position.x + RDRoom.RoomsXOffset);
        
        // Fetched unconditionally, but SetBgStyle and ToggleBloom only touch it when
        // hiResVideoBloom is on.
        videoBloom = RDClass.Vfx.hudCamera.GetComponent<VideoBloom>();
        
        // Same bar that the restart entry in FailLevel's game-over dialogue uses.
        game.barToSkipToOnSlash = 94;
    }
    
    public override IEnumerator LoadBigAssets()
    {
        if (game.currentLevel == null)
        {
            RDClassDll.printem("current level is null!");
        }

        // The checkpoint heart math in preactions works from this value.
        missesToCrackHeart = 16;

        levelType = LevelType.Boss;
        bossActNum = 2;
        
        runFirstActionBarInPreactions = true;
        
        // hide the bottom scrollers, since we dont need them on this level
        charsOnlyOnStart = true;
        
        // load dem assets
        // hoodie
        hoodieWard = LoadLevelAsset("RDHoodieBoyWard/RDHoodieBoyWard");
        hoodieWard.GetComponent<RDHoodieBoyWard>().room = room0;
        hoodieWard.transform.LocalMoveX(0);
        
        // main ward
        mainWardStartX = 10205f;
        mainWard = LoadLevelAsset("RDMainWard/RDMainWard").GetComponent<RDMainWard>();
        mainWard.transform.LocalMoveX(mainWardStartX);
        mainWard.transform.LocalMoveY(RDClass.Vfx.hudCamera.RDFullNativeResolution().y * 0.5f);
        
        // disable rooms that dont get used
        mainWard.leftEnd.SetActive(false);
        mainWard.rightEnd.SetActive(false);
        
        // enable rooms that get used but not on here
        mainWard.seamlessExtra.SetActive(true);
        
        // hide vending machines
        foreach (tk2dSprite sprite in mainWard.vendingMachineSprites)
        {
            sprite.gameObject.SetActive(false);
        }
        
        // now hide the whole thing in general
        mainWard.gameObject.SetActive(false);
        
        // count notes
        foreach (LevelEvent_Base i in data.levelEvents)
        {
            // Only these three beat event types add to notesCount; every other event is skipped.
            if (i is LevelEvent_AddOneshotBeat || i is LevelEvent_AddClassicBeat || i is LevelEvent_AddFreeTimeBeat)
            {
                notesCount += 1;
            }
        }
        
        SetUpFlashMarginFeedback(RowType.Oneshot, 1, false);

        yield return null;
    }

    public override void preactions()
    {
        switch (conductor.barNumber)
        {
            case 1:
               
                // we're in two-player mode? move the camera to a more reasonable spot
                if (GC.twoPlayerMode)
                {
                    game.MoveWorldSpaceToRoom(-1);
                }
                
                // coming back from the checkpoint: start with cracked hearts
                if (passedCheckpoint)
                {
                    // Starting damage after a checkpoint: with 16 misses per heart, floor(16 ×
                    // 0.33) = 5, so c1_2 = 5/16 and c2 = 5. That gives misses = (16 − 5) / 2 =
                    // 5.5, which is applied to each of the two rows.
                    float c1_1 = missesToCrackHeart;
                    float c1_2 = (float)Mathf.FloorToInt(c1_1 * 0.33f) / c1_1;
                    float c2 = missesToCrackHeart * c1_2;
                    float misses = (missesToCrackHeart - c2) / 2;
                    
                    // crack hearts for both rows
                    rows[0].ent.CrackAdvance(misses, false);
                    rows[1].ent.CrackAdvance(misses, false);
                }

                SetBgStyle(1);
                
                break;
            default:
                break;
        }
    }

    public override void actions()
    {
        // show boss status text
        if (conductor.barNumber == 1 && conductor.lastBarScrubbed < 1)
        {
            // Runs 10.5 beats into bar 1. The lastBarScrubbed check skips it when that value is 1
            // or more, the same kind of guard bar 105 uses for the stutter.
            scrExecuteOnCertainBeat.Add(() =>
            {
                bossText.gameObject.SetActive(true);
                bossText.Play(1, 1);
            }, 10.5f);

        }
        
        // show the hp bar
        if (conductor.barNumber == 3)
        {
            game.hpController.Show(true, 1);
            
            // count hits
            scrExecuteOnHit.Add(() =>
            {
                notesHitCorrectly += 1;
            }, HitType.Hit, true, false, -1, true);
        }
        
        // hide the hoodie
        if (conductor.barNumber == 4)
        {
            hoodieWard.SetActive(false);
        }
        
        // revive rows
        if (conductor.barNumber == 52)
        {
            game.ReviveDeadRows();
        }
        
        // hoodie comes back
        if (conductor.barNumber == 85)
        {
            hoodieWard.SetActive(true);
        }
        
        // mainward comes in
        if (conductor.barNumber == 91)
        {
            // The hoodie, shown again at bar 85, is swapped out for the main ward here.
            hoodieWard.SetActive(false);

            mainWard.gameObject.SetActive(true);
            
            // make the player run
            scrExecuteOnCertainBeat.Add(() =>
            {
                scrChar farmerChar = this.rows[0].ent.character;
                farmerChar.noBeat = true;
                farmerChar.noHappy = true;
                farmerChar.noBeep = true;
                farmerChar.neutralAnimName = "running";
            }, 3.25f);
            
            // per-frame camera scrolling and seamless loop
            scrExecuteOnUpdate.Add(() => LateUpdate2(), true);

        }
        
        // stop running anim
        if (conductor.barNumber == 101)
        {
            scrChar farmerChar = this.rows[0].ent.character;
            farmerChar.noBeat = false;
            farmerChar.noHappy = false;
            farmerChar.neutralAnimName = "neutral";
            
            mainWard.gameObject.SetActive(false);
        }
        
        if (conductor.barNumber == 105 && conductor.lastBarScrubbed < 105)
        {
            room0.stutter.AddStutter(3, 3, 0.1666f, 5, true, 1);
        }
    }
    
    private void SetBgStyle(int ID)
    {
        if (RDClass.Vfx.hiResVideoBloom)
        {
            // Set the bloom effect
            videoBloom.enabled = true;
            videoBloom.Tint = RXUtils.HexToColor("6C93BFFF");
            videoBloom.Threshold = .74f;
            videoBloom.KernelSize = 59;
            videoBloom.MasterAmount = 2.18f;
            videoBloom.MediumKernelScale = 2.8f;
            videoBloom.HighQuality = false;
        }
    }
        
    /// <summary>
    /// Records a Fail rank, flashes and shakes the screen, then stages the game-over on timers. The
    /// heart's final crack comes at 2 s, a spotlight on the failing character at 3 s, its gameover
    /// expression at 5 s, and the restart text with the game-over dialogue at 8 s. Periodic beat
    /// callbacks are cleared before it returns true.
    /// </summary>
    public override bool FailLevel(RowEntity ent)
    {
        // the level is lost
        Persistence.SetLevelRank(game.levelIdentifier, Rank.Fail, false, true);

        scrChar mainCharacter = ent.character;
        failedLevel = true;

        RDClass.Vfx.Flash(-1, .5f);
        RDClass.Vfx.ShakeCam(15, 10);

        RDClass.Vfx.KillFlashTextUIAnimations();
        // Switched to real time so the character keeps animating on unscaled time during the
        // failure sequence.
        mainCharacter.animator.deltaTimeStyle = tk2dSpriteAnimator.DeltaTimeStyle.Realtime;
        DOVirtual.DelayedCall(2.0f, () =>
        {
            ent.heart.DoFinalCrack();
            ent.heart.transform.Rotate2D(0);
        });
        DOVirtual.DelayedCall(3.0f, () =>
        {
            RDClass.Vfx.SpotlightFocusFromCenter(mainCharacter.transform.position.x, 0.5f, true,
                RDUtils.GetMixerGroup("FeedbackSoundsParent"), 1f);
        });

        DOVirtual.DelayedCall(5.0f, () =>
        {
            mainCharacter.PlayExpression("gameover");
        });
        
        // show retry message!
        DOVirtual.DelayedCall(8.0f, () =>
        {
             game.statusText.Show("status.bossFailRestart", true);
             
            // outro bar
            GameOverBarInfo lostHeart = new GameOverBarInfo(-1,
                new[] { 2304, 2560, 1024, 0, 0, 256, 512, 768, 1024, 0, 4608, 7936, 5120 });
            // Bar 94 here matches game.barToSkipToOnSlash set in Init.
            GameOverBarInfo restartText = new GameOverBarInfo(94,
                new[] { 1, 1, 3 });
            
            List<GameOverBarInfo> lostBars = new List<GameOverBarInfo>();
            lostBars.Add(restartText);
            
            PlayGameOverDialogue(lostBars, lostHeart, "GameOver");
        });

        scrExecuteOnPeriodicBeat.Clear();

        return true;
    }

    /// <summary>
    /// Moves room3's camera by room3CamScrollX × 120 units per second, then wraps the main ward in
    /// seamlessWidth steps so that ward.x − 1205 − camera.x ends between −510 and 0. Example: with
    /// the ward at 10205 and the camera at 8000 the value is 1000, so the ward steps left twice to
    /// 9185, giving −20. A value below −510 steps it right instead, and each direction stops after
    /// 1000 steps.
    /// </summary>
    private void LateUpdate2()
    {
        // nothing to scroll
        if (room3CamScrollX == 0)
            return;
        
        // scroll
        room3.camera.transform.position += new Vector3(room3CamScrollX * Time.deltaTime * 120, 0f, 0f); 
        
        // seamless loop code
        float howFarOffLeft = mainWard.transform.position.x - mainWardOffsetX  - room3.camera.transform.position.x;
        int iterations = 0;

        if (howFarOffLeft > 0) // to the right
        {
            while (howFarOffLeft > 0)
            {
                mainWard.transform.LocalMoveX(mainWard.transform.position.x - seamlessWidth);
                howFarOffLeft = mainWard.transform.position.x - mainWardOffsetX  - room3.camera.transform.position.x;
                iterations++;
                if (iterations > 1000) // prevent infinite loop (safeguard)
                {
                    Debug.Log("Loop exploded :(");
                    break;
                }
            }
        }
        else if (howFarOffLeft < -seamlessWidth) // to the left
        {
            while (howFarOffLeft < -seamlessWidth)
            {
                mainWard.transform.LocalMoveX(mainWard.transform.position.x + seamlessWidth);
                howFarOffLeft = mainWard.transform.position.x - mainWardOffsetX - room3.camera.transform.position.x;
                iterations++;
                if (iterations > 1000) // prevent infinite loop (safeguard)
                {
                    Debug.Log("Loop exploded :(");
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Shows both room3 halves together; DisableRoom3CoffeeShop hides both, as Init does at load.
    /// </summary>
    public void EnableRoom3CoffeeShop()
    {
        coffeeShopFg.gameObject.SetActive(true);
        coffeeShopBg.gameObject.SetActive(true);
    }
    
    public void DisableRoom3CoffeeShop()
    {
        coffeeShopFg.gameObject.SetActive(false);
        coffeeShopBg.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Both halves transition so background and foreground stay matched.
    /// </summary>
    public void TransitionRoom3CoffeeShopToNight()
    {
        coffeeShopFg.TransitionToNight();
        coffeeShopBg.TransitionToNight();
    }
    
    public void TransitionIntroCoffeeShopToNight()
    {
        coffeeShopIntro.TransitionToNight();
    }
    
    public void ToggleIntroCoffeeShop(bool enable)
    {
        coffeeShopIntro.gameObject.SetActive(enable);
    }
    
    public void OpenRoom3Door()
    {
        // Only the foreground copy receives door calls.
        coffeeShopFg.OpenDoor(true, false);
    }
    
    public void CloseRoom3Door()
    {
        coffeeShopFg.OpenDoor(false, false);
    }
    
    /// <summary>
    /// Has no effect while hiResVideoBloom is off, the same condition SetBgStyle checks.
    /// </summary>
    public void ToggleBloom(bool enableBloom)
    {
        if (RDClass.Vfx.hiResVideoBloom)
        {
            videoBloom.enabled = enableBloom;
        }
    }
    
    // Both scroll setters drive the room3 camera scroll
    public void Room2CamScrollX(float scroll)
    {
        // Whichever scroll setter runs first captures the camera it names, and the other setter
        // then keeps that stored position.
        if (originalPos.z == -1000)
            originalPos = room2.camera.transform.position;
        
        room3CamScrollX = scroll;
    }
    
    /// <summary>
    /// Stops the scroll and, if a position was captured, moves room2's camera back to it.
    /// </summary>
    public void ReturnRoom2Cam()
    {
        room3CamScrollX = 0;
        
        if (originalPos.z != -1000)
            room2.camera.transform.position = originalPos;
    }
    
    public void Room3CamScrollX(float x)
    {
        if (originalPos.z == -1000)
            originalPos = room3.camera.transform.position;
        
        room3CamScrollX = x;
    }
    
    /// <summary>
    /// Stops the scroll and, if a position was captured, moves room3's camera back to it.
    /// </summary>
    public void ReturnRoom3Cam()
    {
        room3CamScrollX = 0;

        if (originalPos.z != -1000)
            room3.camera.transform.position = originalPos;
    }
}
