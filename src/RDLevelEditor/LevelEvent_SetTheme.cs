/*
 * Switches one or more rooms to a background theme on the event's beat. It can also scroll the
 * theme horizontally or reset its scroll. Prepare preloads the theme for each room before the
 * event runs. Decode maps older files onto current behavior. Encode leaves firstRowOnFloor out of
 * the saved JSON unless it is true. Variant and position options only apply to themes listed in
 * RDEditorConstants.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, roomsUsage = RoomsUsage.ManyRooms, order = -10, orderPrebar = -10)]
    public class LevelEvent_SetTheme : LevelEvent_Base
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [Dropdown(new string[]
        {
            nameof(RDTheme.None),
            nameof(RDTheme.OrientalTechno),
            nameof(RDTheme.BoyWard),
            nameof(RDTheme.GirlWard),
            nameof(RDTheme.Skyline),
            nameof(RDTheme.InsomniacDay),
            nameof(RDTheme.ColeWardNight),
            nameof(RDTheme.Kaleidoscope),
            nameof(RDTheme.CoffeeShop),
            nameof(RDTheme.PoliticiansRally),
            nameof(RDTheme.TrainDay),
            nameof(RDTheme.DesertDay),
            nameof(RDTheme.Stadium),
            nameof(RDTheme.HospitalWard),
            nameof(RDTheme.PaigeOffice),
            nameof(RDTheme.Basement),
            nameof(RDTheme.Garden),
            nameof(RDTheme.Rooftop),
            nameof(RDTheme.AthleteWard),
            nameof(RDTheme.RecordsRoom),
            nameof(RDTheme.AbandonedWard),
            nameof(RDTheme.Intimate),
            nameof(RDTheme.Sky),
            nameof(RDTheme.Space),
            nameof(RDTheme.NeonMuseum),
            nameof(RDTheme.BackAlley),
            nameof(RDTheme.Airport),
            nameof(RDTheme.RollerDisco),
            nameof(RDTheme.Matrix),
            nameof(RDTheme.CrossesStraight),
            nameof(RDTheme.CubesFalling),
            nameof(RDTheme.HallOfMirrors),
            nameof(RDTheme.FloatingHeart),
            nameof(RDTheme.FloatingHeartBroken),
            nameof(RDTheme.ZenGarden),
            nameof(RDTheme.Vaporwave),
            nameof(RDTheme.ProceduralTree)
        }, true, null)]
        public RDTheme preset { get; set; }

        [JsonProperty("", "", null, "", false, true, nameof(EnableVariantIf))]
        [ToggleGroup(false, null, null, new string[]{"0", "1", "2"}, true, null, 14)]
        public int variant { get; set; }

        public static bool ThemeHasVariants(RDTheme theme)
        {
            // A theme has variants exactly when it has an entry in ThemeVariants.
            return RDEditorConstants.ThemeVariants.ContainsKey(theme);
        }

        [JsonProperty("", "", "editor.MoveRow.customPosition", "", false, true, nameof(EnablePositionIf))]
        public bool enablePosition { get; set; }

        [JsonProperty("", "", "editor.ease", "", false, true, nameof(EnablePositionFieldIf))]
        public Ease positionEase { get; set; } = Ease.Linear;

        [JsonProperty("", "", null, "", false, true, nameof(EnablePositionFieldIf))]
        [FloatInfo(float.NegativeInfinity, float.PositiveInfinity)]
        [Slider("px", null, true, null, 6f)]
        public float positionX { get; set; }

        [JsonProperty("", "", "editor.duration", "", false, true, nameof(EnablePositionFieldIf))]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        [FloatInfo(0f, float.PositiveInfinity)]
        public float positionDuration { get; set; }

        public static bool ThemeHasPositioning(RDTheme theme)
        {
            // A theme supports scrolling exactly when it has bounds in EditorThemeBounds.
            return RDEditorConstants.EditorThemeBounds.ContainsKey(theme);
        }
        
        [JsonProperty("", "", null, "", false, true, nameof(EnableFirstRowOnFloorIf))]
        [Checkbox]
        public bool firstRowOnFloor { get; set; }

        [JsonProperty("", "", null, "", false, true, null)]
        [Checkbox]
        public bool skipPaintEffects { get; set; }

        public bool EnableFirstRowOnFloorIf()
        {
            // The floor option is editable only when RDBase.isDev is true.
            return RDBase.isDev;
        }
        public bool EnableVariantIf()
        {
            return ThemeHasVariants(preset);
        }
        public bool EnablePositionIf()
        {
            return ThemeHasPositioning(preset);
        }
        public bool EnablePositionFieldIf()
        {
            // Position fields need both a theme with bounds and the custom position box ticked.
            return EnablePositionIf() && enablePosition;
        }

        public override string Encode()
        {
            string json = base.Encode();
            if (!firstRowOnFloor)
            {
                // Removes the key together with an optional trailing ", ", so
                // "\"firstRowOnFloor\": false, " disappears and the next key keeps its spacing.
                json = Regex.Replace(json, "\"firstRowOnFloor\": false(?:, )?", "");
            }
            return json;
        }

        public override IEnumerator Prepare()
        {
            foreach (int room in rooms)
            {
                // Preloads the same preset and variant that Run will show in each room.
                game.currentLevel.PreloadTheme(preset, room, variant);
            }
            // Set after every room is preloaded; the coroutine then ends in a single step.
            prepared = true;
            yield break;
        }

        public bool moveRowContainer;
        public override void Decode(Dictionary<string, object> dict)
        {
            // The base decode must run first so that preset holds the loaded value before the fix
            // below.
            base.Decode(dict);
            if (RDLevelData.current.settings.version < 9 && preset == RDTheme.Kaleidoscope)
            {
                preset = RDTheme.HallOfMirrors;
            }
            // Only files before version 30 move the row container when the theme is shown.
            moveRowContainer = RDLevelData.current.settings.version < 30;
        }


        public override void Run()
        {
            foreach (int room in rooms)
            {
                // One beat callback is scheduled per room, each capturing its own room index.
                RunOnBeat(delegate
                {
                    // Paint effects are on unless skipPaintEffects is set.
                    game.currentLevel.ShowThemeBackgrounds(preset, room, true, true, moveRowContainer, firstRowOnFloor, !skipPaintEffects, variant);
                    if (enablePosition)
                    {
                        // The scroll duration in beats is converted to time from the event's beat;
                        // position X is in pixels.
                        game.rooms[room].ScrollTheme(positionX, conductor.DurationBeatsToTime(beat - 1, positionDuration), positionEase);
                    }
                    else
                    {
                        game.rooms[room].TryResetScroll(); // Avoid X position sometimes remaining from previous theme, if taking indefinitely
                    }
                });
            }
        }

        string VariantText()
        {
            // Uses the theme-specific variant name when one exists, otherwise the generic label
            // for that variant number.
            string variantRDFormat = RDString.GetWithCheck($"enum.RDTheme.{preset}.variant{variant}", out bool variantExists);
            return variantExists ? variantRDFormat : RDString.Get($"editor.SetTheme.defaultVariant{variant}");
        }

        public override string GetTooltipText()
        {
            if (!ThemeHasVariants(preset)) {
                // Themes without variants show only the preset name, for example "Garden", while
                // others add the variant in parentheses.
                return RDString.GetEnumValue(preset);
            }
            return RDString.GetEnumValue(preset) + " (" + VariantText() + ")";
        }
    }
}
