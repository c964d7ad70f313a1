/*
 * Runs, enables or disables level tags named by tagName when the event fires. For the two run
 * actions, Run schedules an events pass and a sound-only pass, or just one matching pass when the
 * level is itself running from a tag. The other actions get one plain scheduled call. RunTag
 * resolves curly-bracket expressions in the name and skips work while scrubbing if the resolved
 * name equals this event's own tag. It then dispatches on action to the level.
 */
using System;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, forcedOrder: -10)]
    public class LevelEvent_TagAction : LevelEvent_Base
    {
        [JsonProperty("Action")] [Dropdown]
        public TagAction action { get; set; }
        
        [JsonProperty("Tag")] [InputField]
        public string tagName { get; set; }

        public override void Run()
        {
            LevelBase level = game.currentLevel;
            if (action is TagAction.Run or TagAction.RunAll)
            {
                // Outside a tag run both passes are scheduled: one for events, one for sound only.
                if (!level.runningFromTag)
                {
                    RunTagOnBeat(tagName, false, level);
                    RunTagOnBeat(tagName, true, level);
                }
                else
                {
                    // Inside a tag run only the pass matching the running tag's type is scheduled,
                    // so a sound-only run triggers only sounds.
                    RunTagOnBeat(tagName, level.runningTagEventType == TaggedEventType.OnlySound, level);
                }
            }
            else
            {
                RunOnBeat(() =>
                {
                    RunTag(tagName, false, level);
                });
            }
        }
		
        private void RunTagOnBeat(string tagName, bool soundOnly, LevelBase level)
        {
            if (!soundOnly)
            {
                RunOnBeat(() =>
                {
                    RunTag(tagName, false, level);
                });
            }
            else
            {
                // Unlike the events pass, the sound pass calls RunOnBeat with overrideOffset set
                // to this event's beat and holdStill true.
                RunOnBeat(() =>
                {
                    RunTag(tagName, true, level);
                }, overrideOffset: beat, holdStill: true);
            }
        }

        private void RunTag(string tagName, bool soundOnly, LevelBase level)
        {
            string tagToUse = tagName;

            // If evaluation throws, the message is printed and the raw tagName is used.
            try
            {
                tagToUse = level.EvaluateCurlyBracketsInString(tagName);
            }
            catch (Exception e)
            {
                RDTools.RDClassDll.printem("Using curly brackets but is not a variable: " + e.Message);
            }

            // While the conductor is scrubbing with refresh on bar, a resolved name equal to this
            // event's own tag is not run, so the event does not re-run the tag it belongs to.
            if (conductor.isScrubbingRefreshOnBar && tag == tagToUse)
            {
                return;
            }
			
            // Only the two run actions use eventType; enable and disable ignore it.
            var eventType = soundOnly ? TaggedEventType.OnlySound : TaggedEventType.OnlyEvents;

            switch (action)
            {
                case TagAction.Run:
                    level.RunTagWithType(tagToUse, eventType);
                    break;
                case TagAction.RunAll:
                    level.RunTagContaining(false, eventType, tagToUse);
                    break;
                case TagAction.Enable:
                    level.EnableTag(tagToUse);
                    break;
                case TagAction.Disable:
                    level.DisableTag(tagToUse);
                    break;
                case TagAction.EnableAll:
                    level.EnableTagsContaining(tagToUse);
                    break;
                case TagAction.DisableAll:
                    level.DisableTagsContaining(tagToUse);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override string GetTooltipText()
        {
            // Run shows only the tag name; the other actions put the localized action name on a
            // line above it.
            return action == TagAction.Run ? tagName : RDString.GetEnumValue(action) + '\n' + tagName;
        }
    }
}
