using System;
using UnityEngine;

public static class RDCheatCode
{
	public class CheatCode
	{
		public KeyCode[] code;

		public CheatCode(KeyCode[] code)
		{
			this.code = code;
		}

		public bool CheckCheatCode()
		{
			throw new NotImplementedException("gap");
		}
	}
}
