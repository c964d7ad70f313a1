/*
 * Applies a beat pattern and syncopation settings to every row the event targets. Untagged events
 * set the row modifiers during the prebar. Tagged events set them on their beat. In both cases the
 * visual pattern is set on the beat. With the Chirp style, on and off cue sounds play on the beat,
 * and the row remembers whether an off sound is still owed. Decode upgrades older level files
 * before the base decoder reads the fields.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, -1, ClassicChartControl = true)]
    public class LevelEvent_SetRowXs : LevelEvent_Base
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [BeatModifiers(true, true, true, true, null)]
        public string pattern { get; set; } = "------";
        [JsonProperty("", "", null, "", false, true, null)]
        [DontShow]
        public int syncoBeat { get; set; } = -1;
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfSynco))]
        [Slider("%", null, false, null, 0f)]
        [IntInfo(0, 200)]
        public int syncoVolume { get; set; } = 70;
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfSynco))]
        [Slider("%", null, false, null, 0f)]
        [IntInfo(0, 200)]
        public int syncoPitch { get; set; } = 100;

        [JsonProperty("", "", null, "", false, true, nameof(EnableIfSyncoChirp))]
        [Checkbox]
        public bool syncoPlayModifierSound { get; set; } = true;

        [JsonProperty("", "", null, "", false, true, nameof(EnableIfSyncoChirp))]
        [Checkbox]
        public bool syncoPlayModifierOffSound { get; set; } = true;
                
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfSynco))]
        [Slider("", null, false, null, 0f)]
        [FloatInfo(0f, 1f)]
        public float syncoSwing { get; set; }

        [JsonProperty("", "", null, "", false, true, nameof(EnableIfSynco))]
        [ToggleGroup(false, null, null, null, false, null, 14)]
        public SyncoStyle syncoStyle { get; set; }

        public bool EnableIfSynco() { return syncoBeat >= 0; }
        public bool EnableIfSyncoChirp() { return EnableIfSynco() && syncoStyle == SyncoStyle.Chirp; }
        /// <summary>
        /// Not referenced by the attributes shown here.
        /// </summary>
        public bool EnableIfPlayModifierSound() { return syncoPlayModifierSound; }

        public override void Decode(Dictionary<string, object> dict)
        {
            // Files from version 57 or older load with the syncopation cue muted and both modifier
            // sounds off.
            if (RDLevelData.current.settings.version <= 57)
            {
                dict["syncoVolume"] = 0;
                dict["syncoPlayModifierSound"] = false;
                dict["syncoPlayModifierOffSound"] = false;
            }
            else if (RDLevelData.current.settings.version <= 63)
            {
                // Versions 58 to 63 had no separate off sound, so it copies the on-sound setting,
                // or false when that key is missing.
                if (dict.ContainsKey("syncoPlayModifierSound"))
                {
                    dict["syncoPlayModifierOffSound"] = dict["syncoPlayModifierSound"];
                }
                else
                {
                    dict["syncoPlayModifierOffSound"] = false;
                }
            }
            // Runs after the rewrite, so the base decoder reads the adjusted values.
            base.Decode(dict);
        }
        public void Validate()
        {
            // Keeps swing within the 0 to 1 range declared by its FloatInfo.
            syncoSwing = Mathf.Clamp(syncoSwing, 0f, 1f);
        }
        public override void RunPrebar()
        {
            // Only untagged events set modifiers in the prebar; tagged ones do it in Run on the
            // beat.
            if (tag == null)
            {
                for (int i = 0; i < game.rows.Length; i++)
                {
                    if (level.RowGetsBeat(row, i, tag))
                    {
                        Row row = game.rows[i];
                        // Volume and pitch change only when a syncopated beat is set, so a
                        // pattern-only event keeps the row's earlier cue levels.
                        if (syncoBeat >= 0)
                        {
                            row.syncoVolume = syncoVolume / 100f;
                            row.syncoPitch = syncoPitch / 100f;
                        }

                        SetModifiers(row);
                    }
                }
            }
            // Sound scheduling below applies only to the Chirp style.
            if (syncoStyle != SyncoStyle.Chirp) return;
            RunOnBeat(delegate
            {
                // Uses the event's own row, not every targeted row, for the cue sounds.
                Row row = game.rows[this.row];
                if (syncoPlayModifierSound && syncoBeat >= 0)
                {
                    // Stores whether the off sound should play when syncopation is turned off
                    // later.
                    row.syncoShouldPlayModifierOffSound = syncoPlayModifierOffSound;
                    PlaySyncoSound(row, "sndSyncoModifierOn");
                }

                // A later event with no syncopation plays the owed off sound once, then clears the
                // flag so it does not repeat.
                if (syncoBeat == -1 && row.syncoShouldPlayModifierOffSound)
                {
                    PlaySyncoSound(row, "sndSyncoModifierOff");
                    row.syncoShouldPlayModifierOffSound = false;
                }
            }, enableForMobile: true);
        }


        public override void Run()
        {
            for (int i = 0; i < game.rows.Length; i++)
            {
                if (level.RowGetsBeat(row, i, tag))
                {
                    Row row = game.rows[i];
                    // Computed before scheduling, so each beat callback reuses the same bool
                    // array.
                    bool[] patternArr = Row.ShowBeatsFromString(pattern);
                    RunOnBeat(delegate
                    {
                        row.SetSyncopationAesthetic(syncoBeat);
                        row.SetBeatSkipsAesthetic(patternArr);
                        for (int i = 0; i < row.beatboxes.Length; i++)
                        {
                            // Each beatbox takes the matching pattern character as its pulse mode.
                            row.beatboxes[i].pulseMode = pattern[i];
                        }
                        // Tagged events skipped modifiers in the prebar, so they are applied here
                        // on the beat.
                        if (tag != null)
                        {
                            SetModifiers(row);
                        }
                    });
                }
            }
        }

        private void SetModifiers(Row row)
        {
            // Sets the cue style, then syncopation, then beat skips.
            row.SetSyncopationCueStyle(syncoStyle);
            row.SetSyncopation(syncoBeat, syncoSwing);
            row.SetBeatSkips(Row.ShowBeatsFromString(pattern));
        }

        public override string CustomControlName()
        {
            return "SetRowXs";
        }

        void PlaySyncoSound(Row row, string sound)
        {
            // Plays at the event's beat, passed to the conductor as beat - 1.
            float time = conductor.BeatToTime(beat - 1, false);
            // Volume is the row's syncopation volume times its sound multiplier. Pitch is
            // randomized between the row's min and max pitch, each scaled by the syncopation
            // pitch.
            conductor.PlayBeat(sound, time, row.syncoVolume*row.rowSoundVolMultiplier,
                RDUtils.GetMixerGroup("CuesoundsParent"), row.syncoPitch * row.rowSoundMinPitch, row.syncoPitch * row.rowSoundMaxPitch, row.rowSoundPanAdjustedFor2P);
        }
    }
}
