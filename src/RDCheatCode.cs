/*
 * Watches keyboard input for a fixed key sequence, advancing one step per key press.
 * CheckCheatCode must run every frame so no press is missed.
 */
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

		int progress;

		public bool CheckCheatCode()
		{
			if (!Input.anyKeyDown)
			{
				return false;
			}
			if (!Input.GetKeyDown(code[progress]))
			{
				// A wrong key resets progress, but if that key is the code's first key it counts
				// as step 1. With code A, B, C, pressing A, A, B, C still succeeds.
				progress = Input.GetKeyDown(code[0]) ? 1 : 0;
				return false;
			}
			progress++;
			if (progress < code.Length)
			{
				return false;
			}
			progress = 0;
			return true;
		}
	}
}
