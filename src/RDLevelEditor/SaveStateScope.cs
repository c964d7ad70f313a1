using System;

namespace RDLevelEditor
{
	/// <summary>
	/// Saves one undo state when the outermost scope opens, unless it makes no changes; nested scopes join it.
	/// A selection scope marks the level unsaved only when, at its end, the level has changed.
	/// </summary>
	public class SaveStateScope : IDisposable
	{
		bool selection;

		public SaveStateScope(bool selection = false, bool noChanges = false, bool closeInspector = true, bool paste = false, bool repeat = false, bool writeToBackup = false)
		{
			scnEditor editor = scnEditor.instance;
			if (!noChanges && editor.changingState == 0)
			{
				editor.SaveState(selection);
				this.selection = selection;
			}
			editor.changingState++;
		}

		public void Dispose()
		{
			scnEditor.instance.changingState--;
			if (selection)
			{
				scnEditor.instance.MarkChangesSinceState();
			}
		}
	}
}
