/*
 * Defines the event that shows or hides one game window on its beat. The transparent and frameless
 * options, which are dev-only, change the window only when they hold a value.
 */
using Steamworks;
using UnityEngine;
using Newtonsoft.Json;
using RDTools;

namespace RDLevelEditor
{
    [LevelEventInfo(typeof (LevelEvent_HideWindow), LevelEventCategory.Game, 1024, false, RoomsUsage.NotUsed, LevelEventExecutionTime.OnBar, -10, false)]
    public class LevelEvent_HideWindow : LevelEvent_Base
    {
        [JsonProperty("show")]
        [PropertyToggleGroup(false, "editor.SetVisible.visible")]
        public bool show { get; set; } = false;

        [JsonProperty("transparent")]
        [Off]
        [PropertyHide("EnableIfDev")]
        public bool? transparent { get; set; } = false;

        [JsonProperty("frameless")]
        [Off]
        [PropertyHide("EnableIfDev")]
        public bool? frameless { get; set; } = false;

        /// <summary>
        /// The window index is stored in the event's y field.
        /// </summary>
        public int window => y;

        /// <summary>
        /// The PropertyHide attributes above name this method, and it returns whether this is a dev
        /// build.
        /// </summary>
        public static bool EnableIfDev() => RDBase.isDev;

        public override void Run()
        {
            RunOnBeat(() =>
            {
                WindowChoreographer choreographer = game.windowChoreographer;
                // If there is no window choreographer, the event does nothing.
                if (choreographer == null)
                    return;
                WindowDancer dancer = choreographer.dancers[this.window];
                dancer.SetVisible(this.show);
                if (this.transparent.HasValue)
                    dancer.window.SetTransparent(this.transparent.Value);
                // A null frameless leaves the window frame unchanged.
                if (!this.frameless.HasValue)
                    return;
                dancer.window.SetFrameless(this.frameless.Value);
            });
        }

        public override string GetTooltipText()
        {
            if (!this.show)
                return RDString.Get("editor.SetVisible.hide");
            return RDString.Get("editor.SetVisible.show");
        }
    }
}
