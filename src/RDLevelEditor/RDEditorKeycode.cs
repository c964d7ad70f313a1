/*
 * A shortcut key plus whether Shift must be held; the editor's Update requires both to match
 * exactly.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public class RDEditorKeycode
	{
		public KeyCode key;
		public bool shift;
	}
}
