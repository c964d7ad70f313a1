/*
 * Runs a boss level by overriding LevelBase hooks and exposing public helpers that act on rows,
 * rooms, hand controllers, lyrics and the stadium scoreboard. LoadBigAssets loads a spiral
 * particle rig and a ColeMidi object, parks both 3000 units to the right of the screen centre and
 * leaves them hidden until ToggleMidi shows them. Failure is handled here: preactions sets
 * missesToCrackHeart at bar 1, OnMistake compares numMistakes against it, and FailBoss runs the
 * "FailLevel" event tag. OnMistake sets missedOnce, which AddMistakeIfMissed reads. FindLyric must
 * run before ReplaceLyric, which only writes to the lyric FindLyric cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using RDLevelEditor;
using DG.Tweening;

public class Level_Montage2 : LevelBase
{
    
    /// <summary>
    /// Set on every mistake and never cleared in this class, so it stays true after the first miss.
    /// </summary>
    private bool missedOnce = false;
    private scrCareLessParticles careLessParticles;
    private ColeMidi coleMidi;
    /// <summary>
    /// Backing field for the lazy stadium property; do not read it directly, since it stays null
    /// until that property is first used.
    /// </summary>
    private RDAthleteWard _stadium;
    private LyricsGame countingLyric;
    private string dialogueName = "diaMontage";

    public Level_Montage2(RDLevelData data) : base(data)
    {
    }

    /// <summary>
    /// Fetches the RDAthleteWard from room0's athleteWard on first access and caches it. If the
    /// lookup yields null, it is retried on the next access.
    /// </summary>
    private RDAthleteWard stadium
    {
        get
        {
            if (_stadium == null)
            {
                _stadium = room0.athleteWard.GetComponent<RDAthleteWard>();
            }
            return _stadium;
        }
    }

    public override void Init()
    {
        // Checkpoints are listed from the highest bar down. The slash skip jumps to bar 213, which
        // is the second checkpoint.
        checkpointBarsDesc = new int[]{286,213};
        game.barToSkipToOnSlash = 213;
    }

    public override void preactions()
    {
        if (conductor.barNumber == 1)
        {
            scnGame.pauseBlocked = false;
            missesToCrackHeart = rankLowerBounds[1]; // fail on F-             
        }
    }

    public override void OnMistake(RowEntity ent = null)
    {
        missedOnce = true;
        // The comparison is strictly greater. With a threshold of 4, a fourth mistake only
        // refreshes the hearts and a fifth calls FailBoss.
        if (numMistakes > missesToCrackHeart) // fail level
        {
            FailBoss();
        }
        else
        {
            UpdateAllHearts();
        }
    }

    public override IEnumerator LoadBigAssets()
    {
        // These flags are set before any asset loads. Because manualHeartCrack is set, OnMistake
        // decides heart updates and failure itself.
        levelType = LevelType.Boss;
        bossActNum = 7;
        noBossFail = true;
        manualHeartCrack = true;
        
        // midi
        careLessParticles = LoadLevelAsset("RDHoodieBoyWard/CareLess/CareLessParticles").GetComponent<scrCareLessParticles>();
        RDUtils.LocalMoveXY(careLessParticles.spiralTrans,
            3000f + RDClass.Vfx.RDWidth * 0.5f,
            RDClass.Vfx.RDHeight * 0.5f);
        foreach (var particles in careLessParticles.spiralSystems)
        {
            ParticleSystem.MainModule main = particles.main;
            // Reads startLifetime.constant, so a curve-based lifetime is replaced by twice its
            // constant value. With prewarm disabled and the systems stopped and cleared, they stay
            // empty until ToggleMidi simulates them.
            main.startLifetime = main.startLifetime.constant * 2.0f;
            main.prewarm = false;
            particles.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
        careLessParticles.ToggleAllSystemsActive(false);
        coleMidi = LoadLevelAsset("ColeMidi/ColeMidi").GetComponent<ColeMidi>();
        // Uses the same X offset as the spiral, with Y lowered by 149 + 198 = 347 units below the
        // centre.
        RDUtils.LocalMoveXY(coleMidi.transform,
            3000f + RDClass.Vfx.RDWidth * 0.5f,
            RDClass.Vfx.RDHeight * 0.5f - 149f - 198f);
        coleMidi.gameObject.SetActive(false);
        
        ink.Load(dialogueName);
        // A single yield, so the coroutine finishes one frame after the loading above.
        yield return null;
    }
    
    // midi
    public void ToggleMidi(bool toggle)
    {
        // When enabling, each system is fast-forwarded 200 seconds and then played, so a full
        // spiral appears at once even though prewarm is off. When disabling, the systems are only
        // stopped.
        foreach (var pSystem in careLessParticles.spiralSystems)
        {
            pSystem.gameObject.SetActive(toggle);
            if (toggle)
            {
                pSystem.Simulate(200f);
                pSystem.Play();
            }
            else
            {
                pSystem.Stop();
            }
        }
        // The note fade runs for both true and false. Each note renderer goes from alpha 0 to 0.8
        // over 4 seconds.
        foreach (ColeMidi.Pattern pattern in coleMidi.patterns)
        {
            foreach (ColeMidi.Note note in pattern.notes)
            {
                note.renderer.DOFade(0.8f, 4.0f).From(0f).SetEase(Ease.InSine).Done();
            }
        }
        coleMidi.gameObject.SetActive(toggle);
    }
    
    // stadium score
    public void SetScoreboardLights(bool home, string text, int startIndex)
    {
        stadium.SetScoreboardLightsWithString(home, text, startIndex, true);
    }

    public void ClearAllScoreboardLights()
    {
        stadium.ClearAllLights();
    }
    
    public void SetTrackingScore(bool on)
    {
        // OnHit sends hits to the scoreboard only while this is true.
        stadium.trackingScore = on;
    }
    
    // link rows, unlink rows, infect all, swap camera
    public void LinkRowsSoIDontHaveToVFXThis(int parentID, int childID)
    {
        // Parents the child row's entity under the parent row's entity so it follows the parent's
        // transform. UnlinkRow later moves it into a room's row container. Both IDs index rows
        // directly.
        rows[childID].ent.transform.SetParent(rows[parentID].ent.transform);
    }

    public void UnlinkRow(int rowID, int room)
    {
        rows[rowID].ent.transform.SetParent(game.rooms[room].rowContainer);
    }

    public void InfectAll()
    {
        foreach (var row in rows)
        {
            // Rows without an entity are skipped.
            if (row.ent != null)
            {
                row.ent.heart.QuickInfect();
            }
        }
    }
    
    /// <summary>
    /// All checks target row 5's character. noHappy is on from bar 60 to 174, then on again
    /// together with noMiss from bar 189 until bar 192 turns both off.
    /// </summary>
    public override void actions()
    {
        if (conductor.barNumber == 60)
        {
            // Make kaylee laugh while not laughing randomly
            game.rows[5].ent.character.noHappy = true;
        }

        if (conductor.barNumber == 174)
        {
            // stop making kaylee laughing while not laughing randomly
            game.rows[5].ent.character.noHappy = false;
        }

        if (conductor.barNumber == 189)
        {
            game.rows[5].ent.character.noHappy = true;
            game.rows[5].ent.character.noMiss = true;
        }
        
        if (conductor.barNumber == 191)
        {
            // Three hit callbacks are registered at bar 191, one each for early, perfect and late
            // hits, and each runs its own event tag. Bar 192 removes them with Clear(true).
            scrExecuteOnHit.Add(() =>
            {
                RunEventsWithTag("coleCatchEarly");
            }, HitType.EarlyOnly, true, false);
            scrExecuteOnHit.Add(() =>
            {
                RunEventsWithTag("coleCatchPerfect");
            }, HitType.Hit, true, false);
            scrExecuteOnHit.Add(() =>
            {
                RunEventsWithTag("coleCatchLate");
            }, HitType.LateOnly, true, false);
        }
        
        if (conductor.barNumber == 192)
        {
            // stop laughing
            game.rows[5].ent.character.noHappy = false;
            game.rows[5].ent.character.noMiss = false;
            scrExecuteOnHit.Clear(true);
        }
        
    }

    public override void OnHit(HitType hitType, Beat beat)
    {
        if (stadium.trackingScore)
        {
            // The last argument picks the scoreboard side by whether the hit belongs to P1.
            stadium.UpdateScoreboard(hitType, beat, beat.player == RDPlayer.P1);
        }

        // Applies from bar 60 inclusive to bar 76 exclusive. Any non-miss hit on a beat with held
        // pulses runs "showHold".
        if (60 <= conductor.barNumber && conductor.barNumber < 76
            && beat.hasHeldPulses && hitType != HitType.Miss)
        {
            RunEventsWithTag("showHold");
        }
    }

    public void ToggleCatching(int room, bool rightHand, bool on)
    {
        // Rooms 1 to 3 map to their own controllers and 4 maps to the on-top controller. Every
        // other value, including 0 or a negative number, falls back to handController0.
        scrHandController hand = room switch
        {
            1 => game.handController1,
            2 => game.handController2,
            3 => game.handController3,
            4 => game.handControllerOnTop,
            _ => game.handController0
        };

        RDArm scrHand = rightHand ? hand.rightArm : hand.leftArm;
        scrHand.ToggleCatching(on);
    }

    public void EnableTextPeek()
    {
        // forest room
        game.rooms[2].peekWindowMode = true;
        // DisableTextPeek restores the scale to 1 but leaves the peek index at 0.
        game.rooms[2].windowPeekIndex = 0;
        game.rooms[2].customPeekScale = 0.5f;
    }

    public void DisableTextPeek()
    {
        // forest room
        game.rooms[2].peekWindowMode = false;
        game.rooms[2].customPeekScale = 1;
    }

    public void EnableHandPeek()
    {
        // human room
        game.rooms[0].ManualCalibratePeek(new Vector2Int(game.windowChoreographer.dancers[0].window.GetCenter().x, 
            game.windowChoreographer.dancers[2].window.GetCenter().y));
        game.rooms[0].peekWindowMode = true;
        game.rooms[0].windowPeekIndex = 0;
    }

    public void DisableHandPeek()
    {
        // human room
        game.rooms[0].peekWindowMode = false;
    }

    public void FindLyric()
    {
        // Caches the lyric stored under key 27. ReplaceLyric tests it with Unity's bool
        // conversion, so a null or destroyed lyric leaves the text unchanged.
        scrVfxControl.instance.allLyrics.TryGetValueAs(27, out LyricsGame lyric);

        countingLyric = lyric;
    }

    public void ReplaceLyric(string text)
    {
        if (countingLyric)
        {
            countingLyric.textDisplay.text = text;
        }
    }

    public void AddMistakeIfMissed()
    {
        printe($"Missed once: {missedOnce}, num mistakes: {numMistakes}");
        // Adds exactly one P1 mistake when a miss happened earlier but the count is below 1. For
        // example, missedOnce true with numMistakes 0 adds one, while numMistakes 2 adds nothing.
        if (missedOnce && numMistakes < 1f)
        {
            game.mistakesManager.AddMistake(RDPlayer.P1, 0f, 1f);
        }
    
    }

    public void FailBoss()
    {
        // Returns without failing once i9 is 3 or more.
        if (i9 >= 3)
        {
            return;
        }
        
        game.FailLevelLite();
        game.AddLevelDeath();
        RunEventsWithTag("FailLevel");
    }

    public void FailSection()
    {
        // The tag includes i9; for example, i9 = 2 runs "FailLevel_2".
        RunEventsWithTag($"FailLevel_{i9}");
    }

    public void HideAllCharacters()
    {
        foreach (Row row in game.rows)
        {
            // Null-conditional calls skip empty rows and rows without an entity.
            row?.ent?.Hide(false);
        }
    }

    public void RunGameOverDialogue()
    {
        // A scoring entry with bar -1 and two punchline entries at bars 213 and 289 are passed
        // with the dialogue key to PlayGameOverDialogue.
        var scoring = new GameOverBarInfo(-1, new int[] {2, 3, 4, 0, 5, 12});
        var punchlines = new List<GameOverBarInfo>
        {
            new (213, new[] {1, 1, 1, 1}),
            new (289, new[] {1, 1, 1}),
        };
        PlayGameOverDialogue(punchlines, scoring, "GameOver_Montage2");
    }

    public void CancelWindowDance()
    {
        // Does nothing when there is no choreographer.
        game.windowChoreographer?.Cancel();
    }
}
