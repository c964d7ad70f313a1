/*
 * InspectorPanel.Awake skips any event property carrying this marker.
 */
using System;

namespace RDLevelEditor
{
	public class DontShowAttribute : Attribute
	{
	}
}
