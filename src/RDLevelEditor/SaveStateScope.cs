using System;

namespace RDLevelEditor
{
	public class SaveStateScope : IDisposable
	{
		public SaveStateScope(bool selection = false, bool noChanges = false, bool closeInspector = true, bool paste = false, bool repeat = false, bool writeToBackup = false)
		{
			throw new NotImplementedException("gap");
		}

		public void Dispose()
		{
			throw new NotImplementedException("gap");
		}
	}
}
