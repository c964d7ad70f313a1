using System;

namespace RDLevelEditor
{
	/// <summary>
	/// Saves one undo state when the outermost scope opens, unless it makes no changes; nested scopes join it.
	/// </summary>
	public class SaveStateScope : IDisposable
	{
		public SaveStateScope(bool selection = false, bool noChanges = false, bool closeInspector = true, bool paste = false, bool repeat = false, bool writeToBackup = false)
		{
			scnEditor editor = scnEditor.instance;
			if (!noChanges && editor.changingState == 0)
			{
				editor.SaveState();
			}
			editor.changingState++;
		}

		public void Dispose()
		{
			scnEditor.instance.changingState--;
		}
	}
}
