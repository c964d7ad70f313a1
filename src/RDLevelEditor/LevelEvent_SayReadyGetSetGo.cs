/*
 * Schedules a spoken count-in, made of voice clips and click sounds, together with matching level
 * beeps. Compound phrases are split into one single-word event per word. The split is either
 * permanent, done in the editor by BreakIntoSeparateEvents, or made at load time by Prepare, which
 * adds the words to the level's dynamically added events. RunPrebar and Run both go through
 * RunInternal, which sends phraseToSay to one Say method. Each Say method schedules clicks and
 * voice when prebar is true, and level beeps when it is false. PlaySound builds the clip name from
 * voiceSource, and may briefly swap voiceSource and call itself to use another voice's clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, order: -10)]
    public class LevelEvent_SayReadyGetSetGo : LevelEvent_Base
    {
        /// <summary>
        /// Dropdown entries are enum member names written as strings, so phrases that only
        /// GetWordSequence produces, such as JustSayOne, are not offered in the inspector.
        /// </summary>
        [JsonProperty] [Dropdown(
             "SayReaDyGetSetGoNew",
             "SayGetSetGo",
             "SayReaDyGetSetOne",
             "SayGetSetOne",
             "JustSayRea",
             "JustSayDy",
             "JustSayGet",
             "JustSaySet",
             "JustSayAnd",
             "JustSayGo",
             "JustSayStop",
             "JustSayAndStop",
             "SaySwitch",
             "SayWatch",
             "SayListen",
             "Count1",
             "Count2",
             "Count3",
             "Count4",
             "Count5",
             "Count6",
             "Count7",
             "Count8",
             "Count9",
             "Count10",
             "SayReadyGetSetGo",
             "JustSayReady"
         )]
        public OneshotPhraseToSay phraseToSay { get; set; }

        /// <summary>
        /// NoneBottom and NoneTop make PlaySound return silently, but NoneBottom still counts as a
        /// nurse voice in IsNurse, which changes the flag passed to the beep methods.
        /// </summary>
        [JsonProperty] [Dropdown(
             GameVoiceSource.Nurse,
             GameVoiceSource.NurseTired,
             GameVoiceSource.NurseSwing,
             GameVoiceSource.NurseSwingCalm,
             GameVoiceSource.IanExcited,
             GameVoiceSource.IanCalm,
             GameVoiceSource.IanSlow,
             GameVoiceSource.NoneBottom,
             GameVoiceSource.NoneTop
         )]
        public GameVoiceSource voiceSource { get; set; } = GameVoiceSource.Nurse;

        /// <summary>
        /// Spacing in beats between successive words; it scales the offsets in
        /// BreakIntoSeparateEvents, Prepare, GetTimeFromBeat, each realBeat, and the beep
        /// durations.
        /// </summary>
        [JsonProperty] public float tick { get; set; } = 1f;

        /// <summary>
        /// Percent from 0 to 200; PlaySound multiplies it by 0.01, so 150 plays clips at 1.5.
        /// </summary>
        [JsonProperty] [Slider("%", null)] [IntInfo(0, 200)]
        public int volume { get; set; } = 100;

        /// <summary>
        /// Always reads false; the property exists to carry the button that calls
        /// BreakIntoSeparateEvents, and it is gated by EnableIfPhraseHasTick.
        /// </summary>
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfPhraseHasTick))] [Button(nameof(BreakIntoSeparateEvents), "editor.SayReadyGetSetGo.break")]
        public bool breakButton => false;

        public bool EnableIfPhraseHasTick()
        {
            // True for exactly the five phrases that GetWordSequence expands into a non-empty
            // array, so the break button appears only when splitting would create events.
            return phraseToSay == OneshotPhraseToSay.SayReaDyGetSetGoNew ||
                   phraseToSay == OneshotPhraseToSay.SayReadyGetSetGo ||
                   phraseToSay == OneshotPhraseToSay.SayGetSetGo ||
                   phraseToSay == OneshotPhraseToSay.SayGetSetOne ||
                   phraseToSay == OneshotPhraseToSay.SayReaDyGetSetOne;
        }

        /// <summary>
        /// Both groups are looked up again by name on every RunInternal call, before any Say method
        /// captures them in its delegates.
        /// </summary>
        public AudioMixerGroup oneshotVoiceGroup;
        public AudioMixerGroup oneshotClicksGroup;
        
        /// <summary>
        /// Midfixes sit between the voice prefix and the word; for example, Nurse with "Get" plays
        /// "sndJyi - RDGS_Get".
        /// </summary>
        public const string midfixRDGS = "RDGS_";
        public const string midfixAndStop = "AndStop_";
        public const string midfixCountEnglish = "CountEnglish";

        public void BreakIntoSeparateEvents()
        {
            // All the created events and the deletion happen inside one save-state scope, so
            // together they form a single saved step.
            using (new SaveStateScope(writeToBackup: true, closeInspector: false))
            {
                inspectorPanel.LevelEditorPlaySound("sndEditorEventBreak");
                var words = GetWordSequence(phraseToSay);
                
                // wordsCount is kept apart from i because SayReadyGetSetGo skips one slot after
                // its first word: Ready, Get, Set, Go land at 0, 2, 3 and 4 ticks.
                var wordsCount = 0;
                for (var i = 0; i < words.Length; i++)
                {
                    var levelEvent = new LevelEvent_SayReadyGetSetGo();
                    // Base properties are copied first, so bar, beat and rooms start equal to the
                    // original before the tick offset is added.
                    levelEvent.CopyBasePropertiesFrom(this);
                    levelEvent.voiceSource = voiceSource;
                    levelEvent.tick = tick;
                    levelEvent.volume = volume;
                    levelEvent.phraseToSay = words[i];
                    
                    var newEventControl = editor.CreateEventControl(levelEvent, Tab.Song, false);
                    
                    
                    if (phraseToSay == OneshotPhraseToSay.SayReadyGetSetGo && wordsCount == 1)
                        wordsCount++;
                    // With tick 0.5 and the original on beat 1, the third word of SayGetSetGo
                    // moves to beat 2.
                    levelEvent.beat += tick * wordsCount;
                    // Converting to an x position and back lets the timeline decide the bar and
                    // beat that the shifted beat maps to.
                    var pos = inspectorPanel.timeline.GetPosXFromBarAndBeat(newEventControl.levelEvent.barAndBeat);
                    newEventControl.levelEvent.barAndBeat = inspectorPanel.timeline.GetBarAndBeatWithPosX(pos);
                    newEventControl.UpdateUI();
                    wordsCount++;
                }
                // The original compound event is removed only after all its pieces have been
                // created.
                editor.DeleteEventControl(inspectorPanel.currentEventControl, false, false);
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // New events default to room 4; Decode applies the same value, so levels saved without
            // a rooms entry behave like newly created events.
            room = 4;
        }

        public override void Decode(Dictionary<string, object> dict)
        {
            base.Decode(dict);
            if (!dict.ContainsKey(roomsKey))
                room = 4;
        }

        public override IEnumerator Prepare()
        {
            // For a single-word phrase the sequence is empty, so nothing is added, and the event
            // runs its own word through RunInternal.
            var sequence = GetWordSequence(phraseToSay);
            // Offsets are added to the absolute beat and then converted back with level.cpbEvents,
            // so words may cross into later bars.
            var originalBeat = BarAndBeatToAbsoluteBeat(barAndBeat);
            var wordCounter = 0;
            for (var i = 0; i < sequence.Length; i++)
            {
                var levelEvent = new LevelEvent_SayReadyGetSetGo();
                levelEvent.CopyBasePropertiesFrom(this);
                // Each copy is marked prepared as it is made, and it is queued in
                // level.dynamicallyAddedEvents rather than placed on the editor timeline.
                levelEvent.prepared = true;
                levelEvent.phraseToSay = sequence[i];
                levelEvent.voiceSource = voiceSource;
                levelEvent.tick = tick;
                levelEvent.volume = volume;
                // This is the same skip as in BreakIntoSeparateEvents, which keeps the load-time
                // placement in step with the editor split.
                if (phraseToSay == OneshotPhraseToSay.SayReadyGetSetGo && wordCounter == 1)
                    wordCounter++;
                levelEvent.barAndBeat = Timeline.GetBarAndBeatWithColumn(originalBeat + tick * wordCounter, level.cpbEvents);
                level.dynamicallyAddedEvents.Add(levelEvent);
                wordCounter++;
            }
            prepared = true;
            yield return null;
        }

        /// <summary>
        /// Set by RunPrebar or Run just before RunInternal; every Say method reads it to choose
        /// between sound scheduling and beep scheduling.
        /// </summary>
        public bool prebar = false;
        public override void RunPrebar()
        {
            prebar = true;
            RunInternal();
        }

        public override void Run()
        {
            prebar = false;
            RunInternal();
        }
        
        private void RunInternal()
        {
            // When the level has noGetSet set, the event does nothing in either pass.
            if (level.noGetSet)
                return;
            
            oneshotVoiceGroup = RDUtils.GetMixerGroup("RDGSVoice");
            oneshotClicksGroup = RDUtils.GetMixerGroup("RDGSClicks");
            
            // Compound phrases have no case here, so running them directly does nothing; their
            // words play through the events that Prepare added.
            switch (phraseToSay)
            {
                case OneshotPhraseToSay.JustSayReady:
                    SayReady();
                    break;
                case OneshotPhraseToSay.JustSayGet:
                    SayGet();
                    break;
                case OneshotPhraseToSay.JustSaySet:
                    SaySet();
                    break;
                case OneshotPhraseToSay.JustSayGo:
                    SayGo();
                    break;
                case OneshotPhraseToSay.JustSayRea:
                    SayRea();
                    break;
                case OneshotPhraseToSay.JustSayDy:
                    SayDy();
                    break;
                case OneshotPhraseToSay.JustSayAnd:
                    SayAnd();
                    break;
                case OneshotPhraseToSay.JustSayAndStop:
                    SayAndStop();
                    break;
                case OneshotPhraseToSay.JustSayStop:
                    SayStop();
                    break;
                case OneshotPhraseToSay.SaySwitch:
                    SaySwitch();
                    break;
                case OneshotPhraseToSay.SayWatch:
                    SayWatch();
                    break;
                case OneshotPhraseToSay.SayListen:
                    SayListen();
                    break;
                case OneshotPhraseToSay.Count1:
                    SayCount(0f, 1);
                    break;
                case OneshotPhraseToSay.Count2:
                    SayCount(0f, 2);
                    break;
                case OneshotPhraseToSay.Count3:
                    SayCount(0f, 3);
                    break;
                case OneshotPhraseToSay.Count4:
                    SayCount(0f, 4);
                    break;
                case OneshotPhraseToSay.Count5:
                    SayCount(0f, 5);
                    break;
                case OneshotPhraseToSay.Count6:
                    SayCount(0f, 6);
                    break;
                case OneshotPhraseToSay.Count7:
                    SayCount(0f, 7);
                    break;
                case OneshotPhraseToSay.Count8:
                    SayCount(0f, 8);
                    break;
                case OneshotPhraseToSay.Count9:
                    SayCount(0f, 9);
                    break;
                case OneshotPhraseToSay.Count10:
                    SayCount(0f, 10);
                    break;
            }
        }

        // time in seconds from beat float
        private float GetTimeFromBeat(float i)
        {
            // The event's beat is 1-based, hence the minus one; for beat 3, offset 2 and tick 0.5,
            // the call is BeatToTime(3).
            return conductor.BeatToTime(this.beat + i * tick - 1);
        }

        public bool IsNurse
        {
            get
            {
                var isNurse = false;
                // Only the Ian voices and NoneTop count as not nurse; the negated result is passed
                // to each Beep call.
                if (voiceSource == GameVoiceSource.Nurse ||
                    voiceSource == GameVoiceSource.NurseTired ||
                    voiceSource == GameVoiceSource.NurseSwing ||
                    voiceSource == GameVoiceSource.NurseSwingCalm ||
                    voiceSource == GameVoiceSource.NoneBottom)
                    isNurse = true;
                return isNurse;
            }
        }

        public void PlaySound(string soundName, float time, string midfix = midfixRDGS, AudioMixerGroup group = null)
        {
            // do not play any sound at all while scrubbing or if not in correct bar
            if (conductor.isScrubbing || conductor.barNumber != this.bar)
                return;
            if (voiceSource == GameVoiceSource.NoneBottom || voiceSource == GameVoiceSource.NoneTop)
                return;
            
            string text = "";
            // The chain below picks the clip prefix from voiceSource; any voice not matched leaves
            // text empty.
            if (voiceSource == GameVoiceSource.Nurse)
                text = "sndJyi - ";
            else if (voiceSource == GameVoiceSource.NurseTired)
            {   
                // For NurseTired, only these words use tired clips; Ready and the count numbers
                // fall back to the plain nurse prefix.
                if (new[] {"Rea", "Dy", "Get", "Set", "Go", "AndStop", "And", "Stop", "Switch", "Watch", "Listen"}.Contains(soundName)) 
                    text = "sndJyiTired - ";
                else 
                    text = "sndJyi - "; 
            }
            else if (voiceSource == GameVoiceSource.NurseSwing)
            {
                if (new[] {"Rea", "Dy", "Get", "Set", "Go"}.Contains(soundName)) 
                    text = "sndJyiSwing - ";
                else 
                    text = "sndJyi - ";
            }
            else if (voiceSource == GameVoiceSource.NurseSwingCalm)
            {
                if (new[] {"Rea", "Dy", "Get", "Set", "Go"}.Contains(soundName)) 
                    text = "sndJyiSwingCalm - ";
                else
                {
                    // NurseSwingCalm uses NurseTired's choice for words outside the count-in.
                    // voiceSource is swapped, PlaySound is called again and the value is restored,
                    // so the scrub and bar checks run again. The NurseTired branch never calls
                    // itself, so the recursion stops after one level.
                    var originalVoice = voiceSource;
                    voiceSource = GameVoiceSource.NurseTired;
                    PlaySound(soundName, time, midfix, group);
                    voiceSource = originalVoice;
                    return;
                }
            }
            else if (voiceSource == GameVoiceSource.IanExcited)
                text = "sndIan - ";
            else if (voiceSource == GameVoiceSource.IanCalm)
            {
                if (new[] {"AndStop", "And", "Stop", "Watch", "Listen"}.Contains(soundName)) 
                    text = "sndIan - ";
                else 
                    text = "sndIanCalm - ";
            }
            else if (voiceSource == GameVoiceSource.IanSlow)
            {
                // IanSlow hands these words to IanCalm in the same way. IanCalm then plays sndIan
                // clips for all of them except Switch, which becomes "sndIanCalm - Switch".
                if (new[] {"AndStop", "And", "Stop", "Switch", "Watch", "Listen"}.Contains(soundName)) {
                    var originalVoice = voiceSource;
                    voiceSource = GameVoiceSource.IanCalm;
                    PlaySound(soundName, time, midfix, group);
                    voiceSource = originalVoice;
                    return;
                }
                text = "sndIanSlow - ";
            }

            // The final clip name is prefix, midfix and word; IanCalm saying "Get" plays
            // "sndIanCalm - RDGS_Get".
            conductor.PlayBeat(text + midfix + soundName, time, volume * 0.01f, group, 1f, 1f, 0f, 0f, true, false);
        }

        void SayRea(float beat = 0f)
        {
            // realBeat is the 0-based beat of this word: the event beat minus one, plus the offset
            // times tick.
            var realBeat = this.beat - 1f + beat * tick;
            // The exact audio time is computed here, outside the delegate, so the clip is placed
            // at that time whenever the delegate fires.
            var time = GetTimeFromBeat(beat);
            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickLow", time, 1f, oneshotClicksGroup);
                    PlaySound("Rea", time, group: oneshotVoiceGroup);
                }, true, null, realBeat, true);
            }
            else
            {
                RunOnBeat(delegate
                {
                    // The beep lasts one tick in seconds, using the conductor's crotchet; for
                    // example, a crotchet of 0.6 and tick 0.5 give 0.3.
                    level.BeepReady(conductor.crotchet * tick, !IsNurse, rooms);
                }, beat: realBeat, runAtStart: false, runIf: true);
            }
        }
        
        void SayDy(float beat = 0f)
        {
            var realBeat = this.beat - 1f + beat * tick;
            var time = GetTimeFromBeat(beat);

            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickLow", time, 1f, oneshotClicksGroup);
                    PlaySound("Dy", time, group: oneshotVoiceGroup);
                }, true, null, realBeat, true);
            }
            else
            {
                RunOnBeat(delegate
                {
                    level.BeepReady(conductor.crotchet * tick, !IsNurse, rooms);
                }, beat: realBeat, runAtStart: false, runIf: true);
            }
        }

        void SayReady(float beat = 0f)
        {
            // Unlike the other words, the offset is added here without being multiplied by tick.
            var realBeat = this.beat + beat - 1f;
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickLow", time, 1f, oneshotClicksGroup);
                    // Non-nurse voices hear only the click for Ready, and there is no beep branch
                    // for this word.
                    if (IsNurse) PlaySound("Ready", time, group: oneshotVoiceGroup);
                }, true, null, realBeat, true);
            }
        }
        
        void SayGet(float beat = 0f)
        {
            var realBeat = this.beat - 1f + beat * tick;
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickMid", time, 1f, oneshotClicksGroup);
                    PlaySound("Get", time, group: oneshotVoiceGroup);
                }, true, null, realBeat, true);
            }
            else
            {
                RunOnBeat(delegate
                {
                    level.BeepGet(conductor.crotchet * tick, !IsNurse, rooms);
                }, beat: realBeat, runAtStart: false, runIf: true);
            }
        }
            
        void SaySet(float beat = 0f)
        {
            var realBeat = this.beat - 1f + beat * tick;
            var time = GetTimeFromBeat(beat);

            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickMid", time, 1f, oneshotClicksGroup);
                    PlaySound("Set", time, group: oneshotVoiceGroup);
                }, true, null, realBeat, true);
            }
            else
            {
                RunOnBeat(delegate
                {
                    level.BeepSet(conductor.crotchet * tick, !IsNurse, rooms);
                }, beat: realBeat, runAtStart: false, runIf: true);
            }
        }

        void SayGo(float beat = 0f)
        {
            var realBeat = this.beat - 1f + beat * tick;
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickHi", time, 1f, oneshotClicksGroup);
                    PlaySound("Go", time, group: oneshotVoiceGroup);
                }, true, null, realBeat, true);
            }
            else
            {
                RunOnBeat(delegate
                {
                    level.BeepGo(conductor.crotchet * tick, !IsNurse, rooms);
                }, beat: realBeat, runAtStart: false, runIf: true);
            }
        }

        /// <summary>
        /// The stop-type words below run only in the prebar pass and produce no beep; their
        /// delegates are scheduled at the event's own beat whatever the offset.
        /// </summary>
        void SayStop(float beat = 0f)
        {
            var time = GetTimeFromBeat(beat);

            if (prebar)
            {
                RunOnBeat(delegate {
                    conductor.PlayBeat("sndClickHi", time, 1f, oneshotClicksGroup);
                    PlaySound("Stop", time, midfixAndStop, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
        }

        void SayAnd(float beat = 0f)
        {
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    PlaySound("And", time, midfixAndStop, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
        }

        /// <summary>
        /// The offset is an int here and is widened to float when passed to GetTimeFromBeat.
        /// </summary>
        void SayAndStop(int beat = 0)
        {
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    PlaySound("AndStop", time, midfixAndStop, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
        }

        /// <summary>
        /// The number becomes the clip word, so 3 with the Nurse voice plays "sndJyi -
        /// CountEnglish3".
        /// </summary>
        public void SayCount(float beat, int number)
        {
            var realBeat = this.beat - 1f + beat * tick;
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    PlaySound(number.ToString(), time, midfixCountEnglish, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
            else
            {
                RunOnBeat(delegate
                {
                    // Counts reuse the Go beep, with a duration of zero.
                    level.BeepGo(0f, !IsNurse, rooms);
                }, beat: realBeat, runAtStart: false, runIf: true);
            }
        }

        void SaySwitch(float beat = 0f)
        {
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    // The empty midfix makes the name prefix plus word, for example "sndJyi -
                    // Switch".
                    PlaySound("Switch", time, string.Empty, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
        }

        void SayWatch(float beat = 0f)
        {
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {
                    PlaySound("Watch", time, string.Empty, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
        }

        void SayListen(float beat = 0f)
        {
            var time = GetTimeFromBeat(beat);
            
            if (prebar)
            {
                RunOnBeat(delegate {                
                    PlaySound("Listen", time, string.Empty, oneshotVoiceGroup);
                }, true, null, this.beat - 1, false);
            }
        }
        
        /// <summary>
        /// A new array is returned on each call, and any phrase not listed gives an empty array, so
        /// the loops in BreakIntoSeparateEvents and Prepare add nothing for it.
        /// </summary>
        public static OneshotPhraseToSay[] GetWordSequence(OneshotPhraseToSay phrase)
        {
            switch (phrase)
            {
                case OneshotPhraseToSay.SayReaDyGetSetGoNew:
                    return new[] {
                        OneshotPhraseToSay.JustSayRea, 
                        OneshotPhraseToSay.JustSayDy, 
                        OneshotPhraseToSay.JustSayGet, 
                        OneshotPhraseToSay.JustSaySet, 
                        OneshotPhraseToSay.JustSayGo
                    };
                case OneshotPhraseToSay.SayReadyGetSetGo:
                    return new[] {
                        OneshotPhraseToSay.JustSayReady, 
                        OneshotPhraseToSay.JustSayGet, 
                        OneshotPhraseToSay.JustSaySet, 
                        OneshotPhraseToSay.JustSayGo
                    };
                case OneshotPhraseToSay.SayReaDyGetSetOne:
                    return new[] {
                        OneshotPhraseToSay.SayReaDyGetSetGoNew, 
                        OneshotPhraseToSay.JustSayAnd, 
                        OneshotPhraseToSay.JustSayOne, 
                        OneshotPhraseToSay.JustSayStop, 
                        OneshotPhraseToSay.JustSayGo
                    };
                case OneshotPhraseToSay.SayGetSetOne:
                    return new[] {
                        OneshotPhraseToSay.JustSayGetAndStop, 
                        OneshotPhraseToSay.JustSayOneAndStop, 
                        OneshotPhraseToSay.JustSayOneAndStop
                    };
                case OneshotPhraseToSay.SayGetSetGo:
                    return new[] {
                        OneshotPhraseToSay.JustSayGet, 
                        OneshotPhraseToSay.JustSaySet, 
                        OneshotPhraseToSay.JustSayGo
                    };
            }
            // Single words fall through to here.
            return new OneshotPhraseToSay[0];
        }

        public override string GetTooltipText()
        {
            // Two lines: the localized voice name, then the volume, for example "100%".
            return $"{RDString.GetEnumValue(voiceSource)}\n{volume}%";
        }
    }
}
