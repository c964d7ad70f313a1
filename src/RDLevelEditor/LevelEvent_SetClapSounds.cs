/*
 * Sets the clap hit sounds for player 1, player 2 and the CPU on classic or oneshot rows. Each
 * sound slot is nullable, and a null slot is skipped in Prepare, Run and the tooltip, so that
 * player's hit sound is not set by this event. Decode moves older data into these slots, Prepare
 * turns each present slot into prepared SoundData, and Run hands those to RDGameSounds under the
 * hit type that matches rowType.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;
using RDLevelEditor;
using ADOFAI;
using SFB;
using UnityEngine;
using UnityEngine.Serialization;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnPrebar, -1, orderIndex: -10)]
    public class LevelEvent_SetClapSounds : LevelEvent_Base
    {
        /// <summary>
        /// Each default uses that player's own clap effect at 100 volume and 100 pitch, with no pan
        /// or offset.
        /// </summary>
        public static readonly SoundDataStruct p1SoundDefault = new(SoundEffect.ClapHit.ToString(), 100, 100, 0, 0);
        public static readonly SoundDataStruct p2SoundDefault = new(SoundEffect.ClapHitP2.ToString(), 100, 100, 0, 0);
        public static readonly SoundDataStruct cpuSoundDefault = new(SoundEffect.ClapHitCPU.ToString(), 100, 100, 0, 0);
        
        /// <summary>
        /// Chooses classic hit sounds or oneshot bar sounds in Run; hidden from the property list.
        /// </summary>
        [LevelEventProperty(ShowProperty=false)]
        [JsonProperty]
        [ToggleGroup(new[] { "Classic", "Oneshot" })]
        public RowType rowType { get; set; }
        [LevelEventProperty]
        [JsonProperty]
        [Sound(extraSounds: "GetClapSoundsP1", hasPitch: true, hasPan: true)]
        [SoundDataInfo]
        public SoundDataStruct? p1Sound { get; set; } = p1SoundDefault;
        [LevelEventProperty]
        [JsonProperty]
        [Sound(extraSounds: "GetClapSoundsP2", hasPitch: true, hasPan: true)]
        [SoundDataInfo]
        [Off]
        public SoundDataStruct? p2Sound { get; set; } = p2SoundDefault;
        [LevelEventProperty]
        [JsonProperty]
        [Sound(extraSounds: "GetClapSoundsCPU", hasPitch: true, hasPan: true)]
        [SoundDataInfo]
        [Off]
        public SoundDataStruct? cpuSound { get; set; } = cpuSoundDefault;
        
        /// <summary>
        /// Filled by Prepare and read by Run; null for any slot that was null.
        /// </summary>
        [MaybeNull]
        private SoundData p1SoundData;
        [MaybeNull]
        private SoundData p2SoundData;
        [MaybeNull]
        private SoundData cpuSoundData;
        
        /// <summary>
        /// Sound choices for player 1 list its own clap sounds first, then player 2's and the
        /// CPU's; the other two getters use the same order with their own set first.
        /// </summary>
        public static string[] GetClapSoundsP1()
        {
            return new[] { RDEditorConstants.ClapSoundsP1, RDEditorConstants.ClapSoundsP2, RDEditorConstants.ClapSoundsCPU}
                .SelectMany(x => x)
                .Select(x => x.ToString())
                .ToArray();
        }
        public static string[] GetClapSoundsP2()
        {
            return new[] { RDEditorConstants.ClapSoundsP2, RDEditorConstants.ClapSoundsP1, RDEditorConstants.ClapSoundsCPU}
                .SelectMany(x => x)
                .Select(x => x.ToString())
                .ToArray();
        }
        public static string[] GetClapSoundsCPU()
        {
            return new[] { RDEditorConstants.ClapSoundsCPU, RDEditorConstants.ClapSoundsP1, RDEditorConstants.ClapSoundsP2 }
                .SelectMany(x => x)
                .Select(x => x.ToString())
                .ToArray();
        }
        
        public override void Init()
        {
            base.Init();
        }
        
        public override IEnumerator Prepare()
        {
            // Converts each present slot, then waits for each to prepare; an absent slot yields
            // null, which only waits a frame.
            p1SoundData = p1Sound?.ToSoundData();
            p2SoundData = p2Sound?.ToSoundData();
            cpuSoundData = cpuSound?.ToSoundData();
            yield return p1SoundData?.Prepare();
            yield return p2SoundData?.Prepare();
            yield return cpuSoundData?.Prepare();
            prepared = true;
        }
        
        public override void Decode(Dictionary<string, object> dict){
            // Older keys are moved into the p1Sound, p2Sound and cpuSound keys first, then
            // explicit null entries for these keys are removed so base.Decode never reads a null
            // for them.
            SoundDataStruct.MigrateLegacySound(dict, "p1Sound", "p1");
            SoundDataStruct.MigrateLegacySound(dict, "p2Sound", "p2");
            SoundDataStruct.MigrateLegacySound(dict, "cpuSound", "cpu");
            
            if (dict.ContainsKey("p1Sound") && dict["p1Sound"] == null)
            {
                dict.Remove("p1Sound");
            }
            if (dict.ContainsKey("p2Sound") && dict["p2Sound"] == null)
            {
                dict.Remove("p2Sound");
            }
            if (dict.ContainsKey("cpuSound") && dict["cpuSound"] == null)
            {
                dict.Remove("cpuSound");
            }
            base.Decode(dict);
            // Levels saved at version 49 or lower get the CPU sound copied from player 2's.
            if (RDLevelData.current.settings.version <= 49) cpuSound = p2Sound; //execute on v49 and lower
            
            // A missing used flag counts as true; a false flag clears that slot after decoding.
            if (!(bool)dict.GetValueOrDefault("p1Used", true)) { // if p1Used is false
                p1Sound = null;
            }
            if (!(bool)dict.GetValueOrDefault("p2Used", true)) { // if p2Used is false
                p2Sound = null;
            }
            if (!(bool)dict.GetValueOrDefault("cpuUsed", true)) { // if cpuUsed is false
                cpuSound = null;
            }
        }
        
        public override void Run()
        {
            SetPlayerHitSounds(rowType, p1SoundData, p2SoundData, cpuSoundData);
        }
        
        public void SetPlayerHitSounds(RowType rowType, SoundData p1Sound, SoundData p2Sound, SoundData cpuSound)
        {
            // Classic rows set the player hit types, oneshot rows set the bar oneshot types:
            // player 2 on a oneshot row goes to BarPlayerTwoOneshot.
            if (p1Sound != null) {
                RDGameSounds.Set(rowType == RowType.Classic ? GameSoundType.PlayerHit : GameSoundType.BarPlayerOneshot, 
                    p1Sound.conductorFilename, p1Sound.volumePercentage, p1Sound.pitchPercentage, p1Sound.panPercentage);
            }
            if (p2Sound != null) {
                RDGameSounds.Set(rowType == RowType.Classic ? GameSoundType.HitP2 : GameSoundType.BarPlayerTwoOneshot,
                    p2Sound.conductorFilename, p2Sound.volumePercentage, p2Sound.pitchPercentage, p2Sound.panPercentage);
            }
            if (cpuSound != null) {
                RDGameSounds.Set(rowType == RowType.Classic ? GameSoundType.HitCPU : GameSoundType.BarCPUOneshot,
                    cpuSound.conductorFilename, cpuSound.volumePercentage, cpuSound.pitchPercentage, cpuSound.panPercentage);
            }
        }
        
        /// <summary>
        /// The first line is the row type, then one line per present slot with its label, localized
        /// name and volume percent.
        /// </summary>
        public override string GetTooltipText()
        {
            List<string> lines = new();
            lines.Add(RDString.GetEnumValue(rowType));
            if (p1Sound is SoundDataStruct p1) {
                lines.Add($"{RDString.Get("editor.SetClapSounds.p1Sound")} {p1.LocalizedName()} ({p1.volume}%)");
            }
            if (p2Sound is SoundDataStruct p2) {
                lines.Add($"{RDString.Get("editor.SetClapSounds.p2Sound")} {p2.LocalizedName()} ({p2.volume}%)");
            }
            if (cpuSound is SoundDataStruct cpu) {
                lines.Add($"{RDString.Get("editor.SetClapSounds.cpuSound")} {cpu.LocalizedName()} ({cpu.volume}%)");
            }
            return string.Join('\n', lines);
        }
    }
}
