/*
 * Level event that reveals the next line of the floating text with the same id, optionally
 * overriding its fade-out duration. At run time it finds the matching floating text among the
 * level's events. It then advances each lyrics display listed in that text's currentIds. In the
 * editor, floatingText and GetTooltipText find the text through the editor's event controls and
 * work out which line this event shows.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
	public class LevelEvent_AdvanceText : LevelEvent_Base, IDurationHaver
	{
		[JsonProperty(null, null, null, null, false, true, null)]
		public int id { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableFadeOutDurationIf")]
		public float? fadeOutDuration { get; set; }

		/// <summary>
		/// NaN outside the editor. A null override falls back to the linked floating text's
		/// duration, or NaN if no text is found. Setting always stores an override.
		/// </summary>
		public float duration
		{
			get
			{
				if (this.editor == null)
				{
					return float.NaN;
				}
				if (this.fadeOutDuration == null)
				{
					return this.floatingText?.fadeOutDuration ?? float.NaN;
				}
				return this.fadeOutDuration.GetValueOrDefault();
			}
			set
			{
				this.fadeOutDuration = new float?(value);
			}
		}

		public bool EnableFadeOutDurationIf()
		{
			return this.fadeOutDuration != null;
		}

		/// <summary>
		/// Returns the first control's floating text with a matching id, or null; it reads
		/// editor.eventControls, so it needs an editor.
		/// </summary>
		public LevelEvent_FloatingText floatingText
		{
			get
			{
				foreach (LevelEventControl_Base levelEventControl_Base in this.editor.eventControls)
				{
					LevelEvent_FloatingText levelEvent_FloatingText = levelEventControl_Base.levelEvent as LevelEvent_FloatingText;
					if (levelEvent_FloatingText != null && levelEvent_FloatingText.id == this.id)
					{
						return levelEvent_FloatingText;
					}
				}
				return null;
			}
		}

		public override void Run()
		{
			this.RunOnBeat(delegate()
			{
				float? duration = null;
				if (this.fadeOutDuration != null)
				{
					// Converts the beat-based duration to time at this event's beat; a null
					// override passes null to AdvanceText.
					duration = new float?(this.conductor.DurationBeatsToTime(this.beat - 1f, this.fadeOutDuration.GetValueOrDefault(), false));
				}
				foreach (LevelEvent_Base levelEvent_Base in RDLevelData.current.levelEvents)
				{
					LevelEvent_FloatingText levelEvent_FloatingText = levelEvent_Base as LevelEvent_FloatingText;
					if (levelEvent_FloatingText != null && levelEvent_FloatingText.id == this.id)
					{
						// Only the first matching floating text is handled: the loop stops here
						// when its id has no lyrics, and after advancing otherwise.
						if (!this.vfx.allLyrics.ContainsKey(this.id))
						{
							break;
						}
						using (IEnumerator<int> idEnumerator = ((IEnumerable<int>)levelEvent_FloatingText.currentIds).GetEnumerator())
						{
							while (idEnumerator.MoveNext())
							{
								int currentId = idEnumerator.Current;
								LyricsGame lyricsGame;
								if (this.vfx.allLyrics.TryGetValue(currentId, out lyricsGame))
								{
									lyricsGame.AdvanceText(duration);
								}
							}
							break;
						}
					}
				}
			}, false, null, -1f, false, false, false);
		}

		public override string GetTooltipText()
		{
			LevelEvent_FloatingText floatingText = this.floatingText;
			if (floatingText == null)
			{
				return null;
			}
			// Same count as the inspector preview: index 1 plus each active advance with this id
			// whose sortOrder lies between the text's and this event's. This event's own active
			// flag is not checked.
			int lineIndex = 1;
			foreach (LevelEventControl_Base levelEventControl_Base in this.editor.eventControls)
			{
				LevelEvent_AdvanceText levelEvent_AdvanceText = levelEventControl_Base.levelEvent as LevelEvent_AdvanceText;
				if (levelEvent_AdvanceText != null && levelEventControl_Base.levelEvent.active && this.id == levelEvent_AdvanceText.id && levelEvent_AdvanceText.sortOrder < this.sortOrder && levelEvent_AdvanceText.sortOrder > floatingText.sortOrder)
				{
					lineIndex++;
				}
			}
			string[] lyricLines = LyricsGame.SplitLyricsLines(floatingText.GetLocalizedText(), true);
			if (lineIndex < lyricLines.Length)
			{
				// An index past the last line gives no tooltip.
				return lyricLines[lineIndex].Trim();
			}
			return null;
		}
	}
}
