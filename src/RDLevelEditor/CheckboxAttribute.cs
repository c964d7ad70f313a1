/*
 * Control attribute for a checkbox; BasePropertyInfo also supplies it for any bool property that
 * has none.
 */
using System;

namespace RDLevelEditor
{
	public class CheckboxAttribute : Attribute
	{
	}
}
