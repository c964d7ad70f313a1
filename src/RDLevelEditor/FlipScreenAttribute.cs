/*
 * Marker control attribute for a screen-flip control.
 */
using System;

namespace RDLevelEditor
{
	public class FlipScreenAttribute : Attribute
	{
	}
}
