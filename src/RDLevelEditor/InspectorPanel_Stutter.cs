/*
 * An empty subclass of InspectorPanel; all behavior comes from the base class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RDLevelEditor
{
	public class InspectorPanel_Stutter : InspectorPanel
	{
	}
}
