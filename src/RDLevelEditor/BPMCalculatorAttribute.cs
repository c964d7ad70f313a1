/*
 * Marker attribute that BasePropertyInfo counts among the control attributes it recognises.
 */
using System;

namespace RDLevelEditor
{
	public class BPMCalculatorAttribute : Attribute
	{
	}
}
