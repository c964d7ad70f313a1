using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class TabSection : RDEditorBase
	{
		public Color color;
		public GameObject[] container;
		public Transform containerTransform;
		public int pageIndex;

		public void Show(bool animate)
		{
			throw new NotImplementedException("gap");
		}

		public void Hide(bool animate)
		{
			throw new NotImplementedException("gap");
		}

		public string DefaultControlName()
		{
			throw new NotImplementedException("gap");
		}

		public GameObject GetNewControl()
		{
			throw new NotImplementedException("gap");
		}

		public void ShowNothingSelectedPanel()
		{
			throw new NotImplementedException("gap");
		}
	}
}
