/*
 * Parameterless marker attribute; only its presence on a member can be read.
 */
using System;

namespace RDLevelEditor
{
	public class ShowRoomsAttribute : Attribute
	{
	}
}
