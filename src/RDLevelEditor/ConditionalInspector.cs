/*
 * Abstract base for per-type conditional editors: UpdateData fills the fields from a conditional,
 * Save builds one with the given id, and Toggle shows or hides the container.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public abstract class ConditionalInspector : RDEditorBase
	{
		public ConditionalType typeName;
		public GameObject container;
		public RectTransform rectTransform;
		public abstract void UpdateData( Conditional conditional );
		public abstract Conditional Save( int id );

		public void Toggle( bool show )
		{
			container.SetActive( show );
		}
	}
}
