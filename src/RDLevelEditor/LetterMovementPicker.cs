/*
 * Holds the letter movement types on offer and a callback that takes the chosen one.
 */
using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class LetterMovementPicker : MonoBehaviour
	{
		public LetterMovementType[] availableLetterMovementTypes;
		public Action<LetterMovementType> onEndEdit;
	}
}
