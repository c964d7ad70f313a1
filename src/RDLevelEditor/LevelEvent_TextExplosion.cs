/*
 * Shows a burst of scrolling text objects in each listed room when the event fires. Prepare
 * creates textCount RDScrollyText objects per room in one flat list. Run walks that list, so each
 * block of textCount maps back to its room by integer division. Init swaps the default text for a
 * localized example when an entry exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRooms, forcedOrder: -10)]
	public class LevelEvent_TextExplosion : LevelEvent_Base
	{
		[JsonProperty] [InputField]
		public string text { get; set; } = "Example";

		[JsonProperty] [ColorInfo(false)]
		public ColorOrPalette color { get; set; } = Color.black;
		
		[JsonProperty] [InputField("%")] [FloatInfo(Hard = true, Min = 1, Max = 1000)]
		public float speed { get; set; } = 100f;
		
		[JsonProperty] [ToggleGroup]
		public TextExplosionMode mode { get; set; }
		
		[JsonProperty]
		public Ease ease { get; set; } = Ease.InCirc;

		[JsonProperty] [ToggleGroup]
		public TextExplosionDirection direction { get; set; }

		private List<RDScrollyText> textExplosions;
		/// <summary>
		/// Objects per room; Run divides the list index by it to find the room.
		/// </summary>
		private const int textCount = 20;

		public override void Init()
		{
			base.Init();
			
			string exampleText = RDString.GetWithCheck("editor.TextExplosion.exampleText", out bool hasEntry);
			if (hasEntry)
			{
				text = exampleText;
			}
		}

		public override IEnumerator Prepare()
		{
			// Rebuilt on every Prepare, so the list holds rooms.Count * 20 objects.
			textExplosions = new List<RDScrollyText>();

			foreach (int n in rooms)
			{
				for (var i = 0; i < textCount; i++)
				{
					textExplosions.Add(RDScrollyText.Create());
				}
			}

			prepared = true;
			yield return null;
		}

		public override void Run()
		{
			RunOnBeat(() =>
			{
				if (RDString.samuraiMode)
				{
					// This overwrites the stored text, so the tooltip shows it too.
					text = "Samurai.";
				}

				string textEscaped = RDEditorUtils.EscapeTextForJSON(text);
				bool isRandom = mode == TextExplosionMode.Random;
				// speed is a percentage: 100 keeps durations unchanged and 200 halves them.
				float speedMulti = speed / 100;
				float screenMid = vfx.RDHeight / 2f;
				float endY = vfx.RDHeight;
				
				// Alpha is forced to 1 whatever the color or palette entry holds.
				Color colorToUse = color.ToColor().WithAlpha(1);
				bool directionIsRight = direction == TextExplosionDirection.Right;
				
				int index = 0;

				foreach (RDScrollyText textExplosion in textExplosions)
				{
					// Each object gets a random base time from 0.5 to 2, divided by speedMulti;
					// e.g. 1.0 at speed 50 becomes 2.0.
					float time = UnityEngine.Random.value * 1.5f + 0.5f;
					textExplosion.Setup(textEscaped, screenMid, time / speedMulti, ease, endY, 2f,
						isRandom, colorToUse, rooms[index / textCount], directionIsRight).Run();
					index++;
				}
			});
		}

		public override string GetTooltipText()
		{
			return text;
		}
	}
}
