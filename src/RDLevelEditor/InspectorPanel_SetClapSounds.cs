using JetBrains.Annotations;
using RDLevelEditor;
using UnityEngine;

namespace RDLevelEditor
{
    public class InspectorPanel_SetClapSounds : InspectorPanel
    {
        #if UNITY_EDITOR
        [TextArea(2, 5)]
        public string descriptionString;
        #endif
        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            var ev = (LevelEvent_SetClapSounds) levelEvent; 
            foreach (var property in properties)
            {
                if (property.name == nameof(LevelEvent_SetClapSounds.p1Sound))
                    ((PropertyControl_Sound) property.control).SetMixerPath(
                        ev.rowType == RowType.Classic ? MixerPath.PlayerOneClapClassic : MixerPath.PlayerOneClapOneshot
                        );
                property.UpdateUI(levelEvent);
            }
        }

        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            var ev = (LevelEvent_SetClapSounds) levelEvent; 
            foreach (var property in properties)
            {
                if (property.name == nameof(LevelEvent_SetClapSounds.p1Sound))
                    ((PropertyControl_Sound) property.control).SetMixerPath(
                        ev.rowType == RowType.Classic ? MixerPath.PlayerOneClapClassic : MixerPath.PlayerOneClapOneshot
                        );
                property.Save(levelEvent);
            }
        }
    }
}
