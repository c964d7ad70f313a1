using System;
using UnityEngine;

public class PlatformHelperWindows : PlatformHelper
{
	public Resolution GetCurrentMonitorResolution(IntPtr window)
	{
		throw new NotImplementedException("gap");
	}
}
