/*
 * Popup that lists the conditionals attached to a level event, placed above or below a point. Show
 * rebuilds one row per matching conditional and sizes the box to the row count. It then calls
 * Move, which flips the pivots, triangle and shadow for the chosen direction. The popup starts
 * hidden and is hidden whenever no conditional matches.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ConditionalsPreview : RDEditorBase
	{
		public RectTransform container;
		public RectTransform box;
		public RectTransform triangle;
		public int conditionalsCounter;

		private void Awake()
		{
			gameObject.SetActive( false );
		}

		public void Move( Vector2 position, bool topToBottom, float pivotX = 0f )
		{
			int associatedDirection = topToBottom ? -1 : 1;
			RectTransform rt = GetComponent<RectTransform>();
			// When topToBottom is true, the popup hangs down from the position. Otherwise it rises
			// from it.
			rt.pivot = rt.pivot.WithY( topToBottom ? 1 : 0 );
			rt.position = position;
			box.pivot = new Vector2( pivotX, topToBottom ? 1 : 0 );
			box.anchorMin = box.anchorMin.WithY( topToBottom ? 0 : 1 );
			box.anchorMax = box.anchorMax.WithY( topToBottom ? 0 : 1 );
			// The triangle turns -90 or +90 degrees to point back at the position.
			triangle.eulerAngles = Vector3.forward * 90F * associatedDirection;
			Shadow shadow = triangle.GetComponent<Shadow>();
			// The shadow keeps its magnitudes, and its sign flips with the direction so it falls
			// on the same visual side.
			shadow.effectDistance = new Vector2( Mathf.Abs( shadow.effectDistance.x ), Mathf.Abs( shadow.effectDistance.y ) ) * -associatedDirection;
			if ( topToBottom )
			{
				triangle.SetAsFirstSibling();
			}
			else
			{
				triangle.SetAsLastSibling();
			}
		}

		public void Show( LevelEvent_Base levelEvent, Vector2 position, bool topToBottom, float pivotX = 0f )
		{
			// Clear conditionals
			foreach ( Transform t in container )
			{
				// Destroy is deferred to the end of the frame, so iterating the container while
				// destroying its children is fine.
				Destroy( t.gameObject );
			}

			// Get the conditionals associated with this event
			List<Conditional> conditionalsAux = new List<Conditional>();
			List<bool> negated = new List<bool>();
			foreach ( Conditional c in editor.conditionals )
			{
				foreach ( int id in levelEvent.conditionals )
				{
					// A negated link is stored as -id - 1, so id 0 can still be negated as -1. For
					// example, id 3 negated is stored as -4, and -(-4) - 1 = 3. Rows follow the
					// order of editor.conditionals, not the event's order.
					if ( c.id != id && c.id != -id - 1 )
					{
						continue;
					}
					conditionalsAux.Add( c );
					negated.Add( id < 0 );
				}
			}

			// Create the previews
			int associatedDirection = topToBottom ? -1 : 1;
			// Rows start 4 units in from the edge, matching the 8 units of padding added to the
			// box height below.
			float currentY = ( 4f * associatedDirection );
			float previewHeight = editor.conditionalsPanel.conditionalButtonPrefab.GetComponent<RectTransform>().sizeDelta.y;
			conditionalsCounter = 0;
			foreach ( Conditional conditional in conditionalsAux )
			{
				GameObject newPreview = Instantiate( editor.conditionalsPanel.conditionalButtonPrefab, container );
				RectTransform newPreviewRect = newPreview.GetComponent<RectTransform>();
				ConditionalButton newPreviewButton = newPreview.GetComponent<ConditionalButton>();
				newPreviewRect.anchorMin = new Vector2( 0, topToBottom ? 1 : 0 );
				newPreviewRect.anchorMax = new Vector2( 1, topToBottom ? 1 : 0 );
				newPreviewRect.anchoredPosition = new Vector2( 0f, currentY );
				newPreviewRect.pivot = new Vector2( 0.5f, topToBottom ? 1 : 0 );
				// With horizontally stretched anchors, a sizeDelta x of -4 leaves the row 4 units
				// narrower than the box, centred by the 0.5 pivot.
				newPreviewRect.sizeDelta = newPreviewRect.sizeDelta.WithX( -4 );
				newPreviewButton.eventTrigger.enabled = false;
				newPreviewButton.Selected = false;
				newPreviewButton.Negated = false;
				newPreviewButton.conditional.enabled = false;
				newPreviewButton.background.color = Color.clear;
			
				// Create the button
				if ( conditionalsCounter == 7 )
				{
					newPreviewButton.conditionalName.text = string.Format( "+ {0} {1}", conditionalsAux.Count - conditionalsCounter, RDString.Get( "editor.Conditionals.more" ) );
					newPreviewButton.conditionalName.color = Color.white;
					newPreviewButton.icon.gameObject.SetActive( false );
					conditionalsCounter++;
					break;
				}

				newPreviewButton.conditionalName.text = conditional.description;
				newPreviewButton.conditionalName.color = Color.white;
				newPreviewButton.icon.sprite = editor.conditionalsPanel.typeIconsDict[conditional.type];
				newPreviewButton.icon.color = Color.white;
				// The negated list is indexed by the counter, which lines up with conditionalsAux
				// because both are filled together.
				newPreviewButton.negativeIcon.SetActive( negated[conditionalsCounter] );

				currentY += newPreviewRect.sizeDelta.y * associatedDirection;

				conditionalsCounter++;
			}

			// Adjust position
			bool showPreview = conditionalsCounter > 0;
			gameObject.SetActive( showPreview );
			if ( !showPreview )
			{
				return;
			}
			// For example, 8 rows of height 20 give 8 * 20 + 8 = 168.
			float previewFinalHeight = conditionalsCounter * previewHeight + 8F;
			box.sizeDelta = box.sizeDelta.WithY( previewFinalHeight );
			Move( position, topToBottom, pivotX );
		}

		public void Hide()
		{
			gameObject.SetActive( false );
		}
	}
}
