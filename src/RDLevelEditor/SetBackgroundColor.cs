using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class InspectorPanel_SetBackgroundColor : InspectorPanel
    {
        #if UNITY_EDITOR
        [UnityEngine.TextArea(2, 5)]
        public string descriptionString;
        #endif
    }
    
    [LevelEventInfo(LevelEventExecutionTime.OnBar)]
    public class LevelEvent_SetBackgroundColor: LevelEvent_Base, IDurationHaver
    {
        [JsonProperty]
        [ToggleGroup(false)]
        public BackgroundType backgroundType { get; set; }
        [JsonProperty][DontShow]
        public TextureFilter filter { get; set; }
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfTiled))][ToggleGroup(false)]
        public TilingType tilingType { get; set; }
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfTiled))] [InputField("beats"), FloatInfo(0f, float.PositiveInfinity)]
        public float duration { get; set; }
        [JsonProperty("image", "", null, "", false, true, nameof(EnableIfImage))] [Image(true)] 
        public string[] images { get; set; } = Array.Empty<string>();
        [JsonProperty] public ColorOrPalette color { get; set; } = Color.white;
        [JsonProperty("", "", null, "", false, true, nameof(EnableFpsIf))] [FloatInfo(0f, float.PositiveInfinity)]
        public float fps { get; set; } = 30;
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfImage))] [Dropdown(ContentMode.ScaleToFill, ContentMode.AspectFit, ContentMode.AspectFill, ContentMode.Center, ContentMode.Tiled)]
        public ContentMode contentMode { get; set; } = ContentMode.ScaleToFill;
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfTiled))] [PositionPicker(false, true, "px")]
        public Float2 speed { get; set; } = new Float2(0, 0);
        [JsonProperty("", "", null, "", false, true, nameof(EnableIntervalIf))] [InputField("beats"), FloatInfo(0.01f, float.PositiveInfinity)]
        public float interval { get; set; } = 1;
        [JsonProperty("", "", null, "", false, true, nameof(EnableIfTiled))]
        public Ease ease { get; set; } = Ease.Linear;

        private Texture2D[] textures;

        public bool EnableIfImage()
        {
            return backgroundType == BackgroundType.Image && !rooms.Contains(4);
        }

        public bool EnableFpsIf()
        {
            return images.Length > 1;
        }

        public bool EnableIfTiled()
        {
            return contentMode == ContentMode.Tiled;
        }

        public bool EnableIntervalIf()
        {
            return tilingType == TilingType.Pulse;
        }
        
        public override string Encode()
        {
            var s = base.Encode();
            if (EnableIfTiled())
                s = s.Replace($", \"speed\": [{speed.x}, {speed.y}]", 
                    $", \"scrollX\": {speed.x}, \"scrollY\": {speed.y}");
            return s;
        }

        public override void Decode(Dictionary<string, object> dict)
        {
            if (dict.ContainsKey("image") && dict["image"] is string)
                dict["image"] = new List<object> {dict["image"]};
            base.Decode(dict);
            if (dict.ContainsKey("scrollX") && dict.ContainsKey("scrollY") && EnableIfTiled())
                speed = new Float2(float.Parse(dict["scrollX"].ToString()), float.Parse(dict["scrollY"].ToString()));
        }

        public override IEnumerator Prepare()
        {
            if (backgroundType == BackgroundType.Image && images.Length > 0)
            {
                textures = new Texture2D[images.Length];
                var index = 0;
                foreach (var image in images)
                {
                    textures[index] = RDEditorUtils.LoadLevelTexture(scnGame.levelToLoadSource, image);
                    foreach (var include in rooms)
                    {
                        // this adds the layer if it doesn't exist. 
                        game.rooms[include].GetTextureLayer(RDSortingLayer.Background);
                    }

                    index++;
                }
            }

            prepared = true;
            yield return null;
        }

        public override void Run()
        {
            foreach (var room in rooms) RunOnBeat(() =>
            {
                if (backgroundType == BackgroundType.Color)
                {
                    var c = color.ToColor();
                    c.r *= c.a;
                    c.g *= c.a;
                    c.b *= c.a;
                    vfx.BgColor(c, room);
                }
                else if (textures != null && textures.Length > 0)
                {
                    var tiledBackground = game.rooms[room].GetTextureLayer(RDSortingLayer.Background);
                    var imgFilterMode = filter == TextureFilter.Smooth ? FilterMode.Bilinear : FilterMode.Point;
                    var tint = color.ToColor();
                    if (RDUtils.IsInAccessibilityScope())
                    {
                        var bgDim = 1 - Persistence.GetBackgroundDimming() * 0.01f;
                        tint = tint.WithBrightness(bgDim);
                    }
                    tiledBackground.Show(textures,
                        contentMode,
                        imgFilterMode, tint, RDSortingLayer.Background, 0,
                        speed.ToVector2(), fps, conductor.DurationBeatsToTime(beat - 1, duration, false), 
                        ease,
                        tilingType == TilingType.Scroll,
                        true, this.interval, 
                        beat - 1
                        );
                }
                else
                {
                    game.rooms[room].HideTextureLayer(RDSortingLayer.Background);
                }
            }, beat: -1f);
        }
        
        public override string GetTooltipText()
        {
            if (images == null || images.Length == 0)
            {
                return null;
            }

            if (images.Length > 5)
            {
                return $"{string.Join(",\n", images.Take(5))},\n+{images.Length - 5}...";
            }
            return string.Join(",\n", images);
        }
    }
}
