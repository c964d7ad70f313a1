/*
 * Marker attribute with no data; only its presence on a member counts.
 */
using System;

namespace RDLevelEditor
{
	public class LetterMovementPickerAttribute : Attribute
	{
	}
}
