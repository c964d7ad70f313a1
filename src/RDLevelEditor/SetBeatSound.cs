using System.Collections;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RDLevelEditor
{
    public class InspectorPanel_SetBeatSound : InspectorPanel
    {
#if UNITY_EDITOR
        [TextArea(2, 5)]
        public string descriptionString;
#endif
    }

    [LevelEventInfo(LevelEventExecutionTime.OnPrebar, -1, RoomsUsage.NotUsed, true, true, true, false, 0, true)]
    public class LevelEvent_SetBeatSound : LevelEvent_Base
    {
        [JsonProperty][Sound(null, true, true, false, true, nameof(GetBeatSounds))] [SoundDataInfo]
        public SoundDataStruct sound { get; set; } = new SoundDataStruct("Shaker");

        private SoundData soundData;
        public const bool isASong = false;

        public static string[] GetBeatSounds()
        {
            return RDEditorConstants.BeatSounds.Select(s => s.ToString()).ToArray();
        }

        [JsonProperty] [Button(nameof(CopyRowBeatSound), "editor.SetBeatSound.copyRowBeatSound")]
        public bool copyRowButton => false;

        public void CopyRowBeatSound()
        {
            var row = editor.rowsData[this.row];
            sound = SoundDataStruct.FromSoundData(row.pulseSound);
        }
        
#if !PLUS
        public override void Decode(Dictionary<string, object> dict)
        {
            SoundDataStruct.MigrateLegacySound(dict, "sound");
            base.Decode(dict);
        }
#endif

        public override IEnumerator Prepare()
        {
            soundData = sound.ToSoundData();
            yield return soundData.Prepare();
            if (soundData.externalClip || soundData.filename != "None")
                soundData.filename = soundData.conductorFilename;
            prepared = true;
        }
        
        public override void Run()
        {
            game.rows[row].SetPulseSounds(soundData);
        }
        
        public void PreviewSound()
        {
            sound.ToSoundData().PlayImmediately(MixerPath.BeatsoundsRows[row]);
        }
        
        public override string GetTooltipText()
        {
            if (editor.rowsData == null || editor.rowsData.Count == 0 || row >= editor.rowsData.Count)
            {
                return string.Empty;
            }
            var rowString = editor.rowsData[row].GetRowString();
            var list = new List<string> { rowString, sound.LocalizedName(), sound.GetTooltip() };

            return string.Join('\n', list);
        }
    }
}
