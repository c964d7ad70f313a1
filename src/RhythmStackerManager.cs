using System;
using UnityEngine;

public class RhythmStackerManager : MonoBehaviour
{
	public scnIanDesktop ianDesktop;

	public void RestartExternal()
	{
		throw new NotImplementedException("gap");
	}
}
