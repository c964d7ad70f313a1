using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class LevelEventControl_Base : RDEditorBase
	{
		public LevelEvent_Base levelEvent;
		public TabSection tabSection;
		public Image image;
		public Sprite iconSprite;
		public Sprite secondaryIconSprite;
		public Color initialColor;
		public bool selected;
		public bool visible = true;
		public int visualRowIndex;

		public int bar => levelEvent.bar;
		public float beat
		{
			get => levelEvent.beat;
			set => levelEvent.beat = value;
		}

		public Tab tab => levelEvent.tab;
		public int cellWidth => timeline.cellWidth;
		public float cellHeight => timeline.cellHeight;

		public List<LevelEventControl_Base> container => throw new NotImplementedException("gap");

		public void UpdateUI()
		{
			UpdateUIInternal();
		}

		public virtual void UpdateUIInternal()
		{
			throw new NotImplementedException("gap");
		}

		public virtual void ShowAsSelected(bool notBeingActuallySelected = false)
		{
			throw new NotImplementedException("gap");
		}

		public virtual void ShowAsDeselected()
		{
			throw new NotImplementedException("gap");
		}

		public virtual void OnDoubleClick()
		{
		}

		public void ShowDataOnInspector()
		{
			throw new NotImplementedException("gap");
		}

		public void ShowBorders(bool show)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateDurationBar(bool selected)
		{
			throw new NotImplementedException("gap");
		}

		public void SetPosWithSpriteTarget()
		{
			throw new NotImplementedException("gap");
		}

		public Sprite GetIconFromName(string name)
		{
			throw new NotImplementedException("gap");
		}
	}
}
