/*
 * One timeline bookmark: a marker image plus a line instantiated under the timeline's scrollbar
 * lines container in Awake, both always painted the same color. The color comes from baseColors
 * and highlightedColors at one shared index that wraps at both ends, and SetHighlighted picks
 * which of the pair is shown. The key constants name the bar, beat and color fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class tlBookmark : RDEditorBase
	{
		public const string barKey = "bar";
		public const string beatKey = "beat";
		public const string colorKey = "color";

		public Image image;
		public RectTransform rt;

		[NonSerialized]
		public Image lineImage;
		[NonSerialized]
		public RectTransform lineRect;

		public Color[] baseColors;
		public Color[] highlightedColors;

		Color currentColor;
		Color currentHighlightedColor;

		[NonSerialized]
		public int currentColorIndex;

		bool highlighted;

		public bool isSelected { get { return highlighted; } }

		void Awake()
		{
			var newLine = Instantiate(timeline.bookmarkLinePrefab, timeline.scrollbarLinesContainer);
			lineImage = newLine.GetComponent<Image>();
			lineRect = newLine.GetComponent<RectTransform>();

			// Both arrays start at index 0, so each needs at least one entry before Awake runs.
			currentColor = baseColors[0];
			currentHighlightedColor = highlightedColors[0];
			UpdateImageColor();
		}

		public void NextColor()
		{
			SetColor(currentColorIndex + 1);
		}

		public void PreviousColor()
		{
			SetColor(currentColorIndex - 1);
		}

		public void SetColor(int index)
		{
			int colorToSet = index;

			// Any index at or past the end becomes 0 and any negative one becomes the last, e.g.
			// with 4 colors, 4 gives 0 and -1 gives 3.
			if (colorToSet >= baseColors.Length)
			{
				colorToSet = 0;
			}
			else if (colorToSet < 0)
			{
				colorToSet = baseColors.Length - 1;
			}

			currentColor = baseColors[colorToSet];
			// highlightedColors is read at the same index, so it needs at least as many entries as
			// baseColors.
			currentHighlightedColor = highlightedColors[colorToSet];

			currentColorIndex = colorToSet;

			UpdateImageColor();
		}

		public void SetHighlighted(bool on)
		{
			highlighted = on;
			UpdateImageColor();
		}

		void UpdateImageColor()
		{
			Color color = highlighted ? currentHighlightedColor : currentColor;
			image.color = color;
			lineImage.color = color;
		}

		public void DestroyLine()
		{
			// The null check makes DestroyLine do nothing once the line is already gone.
			if (lineRect != null)
			{
				Destroy(lineRect.gameObject);
			}
		}
	}
}
