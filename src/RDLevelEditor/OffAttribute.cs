/*
 * Marker attribute with no data; only its presence can be checked.
 */
using System;

namespace RDLevelEditor
{
	public class OffAttribute : Attribute
	{
	}
}
