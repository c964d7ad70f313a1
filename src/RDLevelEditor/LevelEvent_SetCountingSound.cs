/*
 * Sets a row's counting voice: whether counting is on, which built-in voice or custom sound set it
 * uses, its master volume and its subdivision offset. Prepare loads sounds only for the Custom
 * source, and Run either installs those prepared sounds or resizes the row's counting sounds and
 * fills them from the chosen built-in voice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RDLevelEditor;
using RDTools;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Serialization;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnPrebar, -1, hasAddButton: true, orderIndex: 0)]
    public class LevelEvent_SetCountingSound : LevelEvent_Base
    {
        [LevelEventProperty]
        [JsonProperty]
        public CountingVoiceSource voiceSource { get; set; } = CountingVoiceSource.JyiCount;
        [LevelEventProperty]
        [JsonProperty]
        public bool enabled { get; set; } = true;
        [LevelEventProperty]
        [JsonProperty]
        public int volume { get; set; } = 100;
        [LevelEventProperty]
        [JsonProperty]
        public float subdivOffset { get; set; } = 0.5f;
        /// <summary>
        /// Custom sounds, one per count; settings-active only when the source is Custom.
        /// </summary>
        [LevelEventProperty]
        [JsonProperty]
        [SettingsActivate(nameof(EnableSoundsIf))]
        public SoundDataStruct[] sounds { get; set; } = System.Array.Empty<SoundDataStruct>();

        /// <summary>
        /// Built by Prepare for the Custom source and handed to the row in Run, so Run depends on
        /// Prepare having finished.
        /// </summary>
        private SoundData[] soundDatas;

        public bool EnableSoundsIf()
        {
            return voiceSource == CountingVoiceSource.Custom;
        }
        
        public override IEnumerator Prepare()
        {
            if (voiceSource != CountingVoiceSource.Custom) {
                prepared = true;
                yield break;
            }
            
            soundDatas = new SoundData[sounds.Length];

            for (int i = 0; i < sounds.Length; i++) {
                var sound = sounds[i];
                
                // Master volume scales each sound as a percentage with integer division: volume 80
                // at master 50 gives 40.
                SoundDataStruct updatedSound = sound.WithNewVolume((sound.volume * volume) / 100);
                updatedSound = updatedSound.Validated();

                var soundData = updatedSound.ToSoundData();
                yield return soundData.Prepare();
                // After preparing, a sound with an external clip or a filename other than "None"
                // takes its conductorFilename as filename.
                if (soundData.externalClip || soundData.filename != "None") {
                    soundData.filename = soundData.conductorFilename;
                }
                soundDatas[i] = soundData;
            }
            prepared = true;
        }

        public override void Run()
        {
            var targetRow = level.rows[row];
            targetRow.rowCountingVoiceEnabled = this.enabled;
            targetRow.rowCountingVoiceSubdivOffset = subdivOffset;
            ValidateVoiceSource(targetRow.rowType == RowType.Oneshot);
            if (voiceSource == CountingVoiceSource.Custom) {
                targetRow.countingSounds = soundDatas;
            }
            else {
                // Built-in voices need 10 slots on oneshot rows and 7 otherwise, and play at
                // volume / 100, so 100 gives 1.0.
                System.Array.Resize(ref targetRow.countingSounds, targetRow.rowType == RowType.Oneshot ? 10 : 7);
                targetRow.SetCountingSounds(voiceSource, volume / 100f);
            }
        }

        /// <summary>
        /// JyiCount on a oneshot row is replaced by JyiCountEnglish; this changes the stored event,
        /// also when called from the tooltip.
        /// </summary>
        public void ValidateVoiceSource(bool isOneshot)
        {
            if (voiceSource == CountingVoiceSource.JyiCount && isOneshot) {
                voiceSource = CountingVoiceSource.JyiCountEnglish;
            }
        }
        
        public override string GetTooltipText()
        {
            // The tooltip is empty when the event's row index has no matching editor row.
            if (editor.rowsData == null || editor.rowsData.Count == 0 || this.row >= editor.rowsData.Count) {
                return string.Empty;
            }
            var levelEvent = editor.rowsData[this.row];
            var row = levelEvent.GetRowString();
            ValidateVoiceSource(levelEvent.rowType == RowType.Oneshot);
            
            List<string> lines = new();
            lines.Add(row);
            if (enabled) {
                lines.Add(RDString.GetEnumValue(voiceSource));
            } else {
                lines.Add(RDString.Get("editor.SetCountingSound.off"));
            }
            lines.Add(volume + "%");
            return string.Join('\n', lines);
        }

    }
}
