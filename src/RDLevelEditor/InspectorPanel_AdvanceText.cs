/*
 * Inspector panel for an advance-text event. It shows and edits the event's id and optional
 * fade-out duration, and previews which line of the linked floating text this event will reveal.
 * The link is by id: the panel scans the editor's event controls for a FloatingText with the same
 * id. It then counts the active advance events with that id whose sortOrder lies between the
 * text's and this event's, which gives the line index. SaveInternal writes back only the fade-out
 * duration, and an empty field stores null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_AdvanceText : InspectorPanel
	{
		/// <summary>
		/// Registers both input fields for edit notifications, then marks the fade-out field
		/// nullable so an empty entry is accepted; the cast expects the field to be an
		/// RDInputField.
		/// </summary>
		private void Awake()
		{
			base.Awake();
			base.AddOnEditListeners(null, new object[]
			{
				this.id,
				this.fadeOutDuration
			});
			(this.fadeOutDuration as RDInputField).isNullableField = true;
		}

		public override void UpdateUIInternal(LevelEvent_Base levelEvent)
		{
			LevelEvent_AdvanceText levelEvent_AdvanceText = (LevelEvent_AdvanceText)levelEvent;
			this.id.text = levelEvent_AdvanceText.id.ToString();
			// A null duration shows as an empty field, and the placeholder set below then shows
			// the floating text's own duration.
			this.fadeOutDuration.text = (levelEvent_AdvanceText.fadeOutDuration.HasValue ? levelEvent_AdvanceText.fadeOutDuration.ToString() : "");
			// Cleared first so a missing floating text leaves no stale preview.
			this.fragment.text = "";
			if (levelEvent_AdvanceText.active)
			{
				int floatingTextSortOrder = -1;
				LevelEvent_FloatingText levelEvent_FloatingText = null;
				// There is no break, so if several floating texts share the id, the last one in
				// the list wins, along with its sortOrder.
				using (List<LevelEventControl_Base>.Enumerator enumerator = this.editor.eventControls.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						LevelEventControl_Base levelEventControl_Base = enumerator.Current;
						LevelEvent_FloatingText candidateText = levelEventControl_Base.levelEvent as LevelEvent_FloatingText;
						if (candidateText != null && candidateText.id == levelEvent_AdvanceText.id)
						{
							levelEvent_FloatingText = candidateText;
							floatingTextSortOrder = candidateText.sortOrder;
						}
					}
				}
				if (levelEvent_FloatingText == null)
				{
					MonoBehaviour.print("Missing FloatingText event with id: " + levelEvent_AdvanceText.id.ToString());
					// Returns before the final UpdateUIText call, so the preview stays empty.
					return;
				}
				this.fadeOutDuration.placeholder.GetComponent<Text>().text = levelEvent_FloatingText.fadeOutDuration.ToString();
				// Starts at 1, so the first advance after the text shows line index 1. Each
				// earlier active advance with the same id and a sortOrder above the text's adds
				// one. Example: a text at sortOrder 5 with advances at 6 and 8 gives this advance
				// at 10 index 3.
				int lineIndex = 1;
				foreach (LevelEventControl_Base otherControl in this.editor.eventControls)
				{
					LevelEvent_AdvanceText otherAdvanceText = otherControl.levelEvent as LevelEvent_AdvanceText;
					if (otherAdvanceText != null && otherControl.levelEvent.active && levelEvent_AdvanceText.id == otherAdvanceText.id && otherAdvanceText.sortOrder < levelEvent_AdvanceText.sortOrder && otherAdvanceText.sortOrder > floatingTextSortOrder)
					{
						lineIndex++;
					}
				}
				string[] lyricLines = LyricsGame.SplitLyricsLines(levelEvent_FloatingText.GetLocalizedText(), true);
				// An index past the last line means this advance has no line left to reveal.
				if (lineIndex < lyricLines.Length)
				{
					this.fragment.color = Color.white;
					this.fragment.text = lyricLines[lineIndex];
				}
				else
				{
					this.fragment.color = Color.red;
					this.fragment.text = RDString.Get("editor.FloatingText.unused");
				}
			}
			else
			{
				this.fragment.color = Color.gray;
				this.fragment.text = RDString.Get("editor.FloatingText.disabled");
			}
			RDEditorUtils.UpdateUIText(this.fragment, this.fragment.text, false);
		}

		/// <summary>
		/// Selects every control whose floating text shares this event's id, not just the first.
		/// </summary>
		public void SelectFloatingTextEvent()
		{
			foreach (LevelEventControl_Base levelEventControl_Base in this.editor.eventControls)
			{
				LevelEvent_FloatingText levelEvent_FloatingText = levelEventControl_Base.levelEvent as LevelEvent_FloatingText;
				if (levelEvent_FloatingText != null && levelEvent_FloatingText.id == (this.currentLevelEvent as LevelEvent_AdvanceText).id)
				{
					this.editor.SelectEventControl(levelEventControl_Base, false);
				}
			}
		}

		protected override void SaveInternal(LevelEvent_Base levelEvent)
		{
			LevelEvent_AdvanceText levelEvent_AdvanceText = (LevelEvent_AdvanceText)levelEvent;
			// Empty text stores null; any other text must parse as a number, because
			// Convert.ToSingle throws otherwise.
			levelEvent_AdvanceText.fadeOutDuration = (RDUtils.IsNullOrEmpty(this.fadeOutDuration.text) ? null : new float?(Convert.ToSingle(this.fadeOutDuration.text)));
		}

		public InputField id;

		public Text fragment;

		public InputField fadeOutDuration;
	}
}
