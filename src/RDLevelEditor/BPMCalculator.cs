/*
 * Editor component holding the inspector panel it serves and a callback that receives a
 * beats-per-minute value.
 */
using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class BPMCalculator : MonoBehaviour
	{
		public InspectorPanel currentInspectorPanel;
		public Action<float> onBeatsPerMinuteUpdated;
	}
}
