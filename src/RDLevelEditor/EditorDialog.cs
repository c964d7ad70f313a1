using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class EditorDialog : MonoBehaviour
	{
		public void Show(string message, string[] options, Action<int> onSelect)
		{
			throw new NotImplementedException("gap");
		}

		public void Hide(Action onHidden = null)
		{
			throw new NotImplementedException("gap");
		}
	}
}
