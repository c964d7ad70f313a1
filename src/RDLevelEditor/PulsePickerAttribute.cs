/*
 * Marker attribute with no data; only its presence counts.
 */
using System;

namespace RDLevelEditor
{
	public class PulsePickerAttribute : Attribute
	{
	}
}
