/*
 * Editor panel that lists the level's conditionals and edits one at a time. It runs in one of two
 * modes, chosen in OnEnable by whether currentPanel was set beforehand. With no panel it lists
 * every conditional. Opened from an event inspector, each list button cycles that event's link to
 * a conditional through attached, negated and detached. Edit switches to the single view and fills
 * it, and editingId ties that view to a list entry. From then on every change to the tag,
 * description, type or inspector fields goes through UpdateConditional, which replaces the entry
 * in editor.conditionals with the active inspector's Save result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class Conditionals : RDEditorBase
	{
		/// <summary>
		/// The dropdown lists these in this order, and a dropdown index is mapped back to a type
		/// through conditionalsToShow, so the options and that array must stay in step.
		/// </summary>
		private static readonly ImmutableArray<ConditionalType> allConditionalTypes = ImmutableArray.Create<ConditionalType>(
			ConditionalType.LastHit,
			ConditionalType.Custom,
			ConditionalType.TimesExecuted,
			ConditionalType.Language,
			ConditionalType.PlayerMode,
			ConditionalType.Narration
		);
		/// <summary>
		/// Lower bound applied in UpdateContentHeight, so a short list or inspector still gets a
		/// panel at least this tall.
		/// </summary>
		private const float MinPanelHeight = 101F;
		public RectTransform rectTransform;
		[Header("Conditionals List")]
		public ConditionalInspector[] conditionalsInspectors;
		public GameObject backButton;
		public GameObject listContainer;
		public GameObject conditionalButtonPrefab;
		public RectTransform conditionalButtonsContainer;
		public RectTransform addNewButton;
		public RectTransform detachFromEventButton;
		public Button clone;
		public Button edit;
		public Button delete;
		/// <summary>
		/// Set in OnEnable to 22 for the list of all conditionals and 41 when opened from an event,
		/// leaving room for the extra header controls.
		/// </summary>
		private float topPadding;
		public float bottomPadding;
		public float leftPadding;
		public float rightPadding;
		public float height;
		public float spacing;
		private Dictionary<ConditionalType, Sprite> _typeIconsDict;
		public GameObject selectConditional;
		[Header("Popup")]
		public GameObject popupButton;
		public RectTransform popup;
		public InputField duration;
		public Image durationIcon;
		public Color continuousConditionalIconColor;
		public Text durationPreviewText;
		/// <summary>
		/// Buttons from the last ShowListPanel pass, which are destroyed and rebuilt on every pass.
		/// </summary>
		private List<ConditionalButton> conditionalButtons = new List<ConditionalButton>();
		/// <summary>
		/// The types currently offered by typeDropdown. Edit narrows this to
		/// constantConditionalTypes, and the dropdown listener indexes into it.
		/// </summary>
		private ImmutableArray<ConditionalType> conditionalsToShow = allConditionalTypes;
		private const float popupAnimDuration = .15F;
		[Header("Conditional Shared")]
		public GameObject singleContainer;
		public InputField tagText;
		public InputField descriptionText;
		public Text namePlaceholder;
		public Dropdown typeDropdown;
		public RectTransform deleteButton;
		private bool showingAllConditionals;
		[NonSerialized]
		public int editingId;
		[NonSerialized]
		public InspectorPanel currentPanel;
		[NonSerialized]
		public bool showingListPanel;
		/// <summary>
		/// Filled in Awake with the types from allConditionalTypes whose info attribute has
		/// isConstant set.
		/// </summary>
		private ImmutableArray<ConditionalType> constantConditionalTypes;
		
		public Dictionary<ConditionalType, Sprite> typeIconsDict
		{
			get
			{
				// Sprites load lazily on first access, one per enum value, from
				// "ConditionalIcons/<type name>". Resources.Load yields null for a missing sprite,
				// so that type maps to a null icon.
				if ( _typeIconsDict == null )
				{
					_typeIconsDict = new Dictionary<ConditionalType, Sprite>();
					foreach ( var type in RDEditorUtils.GetAllValuesFromEnum<ConditionalType>() )
					{
						Sprite icon = Resources.Load<Sprite>( "ConditionalIcons/" + type.ToString() );
						_typeIconsDict.Add( type, icon );
					}
				}
				return _typeIconsDict;
			}
		}

		private bool ShowOnlyConstantConditionals
		{
			// True only when opened from a panel whose event is limited to constant conditionals,
			// except SetRowXs events in dev builds. The first test short-circuits, so currentPanel
			// is never read in the all-conditionals mode.
			get { return !showingAllConditionals && currentPanel.currentLevelEvent.info.attribute.constantConditionalsOnly && !( currentPanel.currentLevelEvent is LevelEvent_SetRowXs && RDBase.isDev ); }
		}

		private void Awake()
		{
			duration.onValueChanged.AddListener( duration =>
			{
				try
				{
					// If decoding throws, the event's duration falls back to 0 and the duration
					// button keeps its previous look.
					currentPanel.currentLevelEvent.conditionalDuration = RDEditorUtils.DecodeFloat( duration );
					UpdateDurationButton( RDEditorUtils.DecodeFloat( duration ) );
				}
				catch ( Exception )
				{
					currentPanel.currentLevelEvent.conditionalDuration = 0F;
				}
			} );
			tagText.onValueChanged.AddListener( index => { TrimTagText(); } );
			descriptionText.onValueChanged.AddListener( index => { UpdateConditional(); } );
			constantConditionalTypes = allConditionalTypes.Where( type => GC.conditionalsInfo[type.ToString()].attribute.isConstant ).ToImmutableArray();
			RDEditorUtils.AddOptionsWithEnumArray( typeDropdown, conditionalsToShow );
			typeDropdown.onValueChanged.AddListener( typeIndex =>
			{
				// The dropdown index is resolved against whatever conditionalsToShow holds at that
				// moment.
				UpdateType( conditionalsToShow[typeIndex] );
				LevelEditorPlaySound( "sndListClick", "LevelEditorInspectorPanel" );
			} );
		}

		private void TrimTagText()
		{
			// Listeners come off before the text is assigned, because the assignment would
			// otherwise fire onValueChanged and re-enter this method. This also removes any other
			// listeners on the field.
			tagText.onValueChanged.RemoveAllListeners();
			tagText.text = RDUtils.TrimAllSpaces( tagText.text );
			UpdateConditional();
			tagText.onValueChanged.AddListener( index => { TrimTagText(); } );
		}

		private void UpdateDurationButton( float duration )
		{
			// A positive duration tints the icon. The text shows the rounded value: for example,
			// 99.4 shows "99", and 99.5 rounds to 100 and shows "...".
			durationIcon.color = duration > 0F ? continuousConditionalIconColor : Color.white;
			int rounded = Mathf.RoundToInt( duration );
			durationPreviewText.text = rounded > 99 ? "..." : rounded.ToString();
			durationPreviewText.color = durationIcon.color;
		}

		private void OnEnable()
		{
			// The mode comes from whether a caller set currentPanel before enabling. In the event
			// mode, the event's own inspector panel is hidden while this one is open.
			showingAllConditionals = currentPanel == null;
			if ( showingAllConditionals )
			{
				addNewButton.sizeDelta = addNewButton.sizeDelta.WithX( 160f );
				addNewButton.anchoredPosition = addNewButton.anchoredPosition.WithY( -3f );
				detachFromEventButton.gameObject.SetActive( false );
				selectConditional.SetActive( false );
				backButton.SetActive( false );
				popupButton.SetActive( false );
				topPadding = 22f;
			}
			else
			{
				currentPanel.gameObject.SetActive( false );
				addNewButton.sizeDelta = addNewButton.sizeDelta.WithX( 70f );
				addNewButton.anchoredPosition = addNewButton.anchoredPosition.WithY( -22f );
				selectConditional.SetActive( true );
				detachFromEventButton.gameObject.SetActive( true );
				backButton.SetActive( true );
				popupButton.SetActive( true );
				topPadding = 41f;
			}
			ShowListPanel( true );
		}

		private void Update()
		{
			// Show the delete button instead of clone and edit while holding the left shift key
			if ( conditionalButtonsContainer.gameObject.activeSelf )
			{
				bool pressed = Input.GetKey( KeyCode.LeftShift );
				clone.gameObject.SetActive( !pressed );
				edit.gameObject.SetActive( !pressed );
				delete.gameObject.SetActive( pressed );
			}
		}

		public void ShowListPanel( bool visible )
		{
			// When the list is shown, it is rebuilt from editor.conditionals. Any Clone, Delete or
			// mode change must call this again for the buttons to reflect the data.
			showingListPanel = visible;
			listContainer.SetActive( showingListPanel );
			singleContainer.SetActive( !showingListPanel );
			if ( !showingListPanel )
			{
				conditionalButtonsContainer.gameObject.SetActive( false );
				editor.inspectorTitle.text = RDString.Get( "editor.Conditionals.editCondition" );
				return;
			}
			editor.inspectorTitle.text = RDString.Get( "editor.Conditionals" );

			if ( !showingAllConditionals )
			{
				float duration = currentPanel.currentLevelEvent.conditionalDuration;
				this.duration.text = duration.ToString();
				UpdateDurationButton( duration );
			}

			// Add conditional buttons
			float x = leftPadding;
			// Buttons stack downward from the top padding. For example, with topPadding 41, height
			// 20 and spacing 2, they sit at y -41, -63 and -85.
			float y = topPadding * -1f;
			float width = listContainer.GetComponent<RectTransform>().sizeDelta.x - ( leftPadding + rightPadding );
			// The action container may still be parented under an old button from a hover. It is
			// moved back first so that destroying the old buttons does not destroy it too.
			conditionalButtonsContainer.SetParent( rectTransform );
			foreach ( var conditionalButtonOld in conditionalButtons )
			{
				Destroy( conditionalButtonOld.gameObject );
			}
			conditionalButtons = new List<ConditionalButton>();
			foreach ( var conditional in editor.conditionals )
			{
				// In constant-only mode, a dynamic conditional is still listed if this event
				// already references it, so it can be seen and detached.
				if ( ShowOnlyConstantConditionals && !( currentPanel?.currentLevelEvent.HasConditional( conditional.id ) != null || conditional.info.attribute.isConstant ) )
				{
					continue; // this level event doesn't support dynamic conditionals
				}

				GameObject instantiation = Instantiate( conditionalButtonPrefab, listContainer.transform );
				RectTransform currentConditionalRect = instantiation.GetComponent<RectTransform>();
				currentConditionalRect.anchoredPosition = new Vector2( x, y );
				y -= ( height + spacing );
				currentConditionalRect.sizeDelta = new Vector2( width, height );
				ConditionalButton conditionalButton = instantiation.GetComponent<ConditionalButton>();
				conditionalButtons.Add( conditionalButton );
				conditionalButton.conditionId = conditional.id;
				conditionalButton.conditionalName.text = conditional.description;
				conditionalButton.conditionalName.font = RDString.GetAppropiateFontForString( conditional.description );
				conditionalButton.icon.sprite = typeIconsDict[conditional.type];
				// On hover, the single shared clone/edit/delete bar moves under this button. Its
				// click listeners are cleared and rebound so they act only on the hovered button's
				// id.
				conditionalButton.eventTrigger.onPointerEnter = data =>
				{
					conditionalButtonsContainer.gameObject.SetActive( true );
					conditionalButtonsContainer.SetParent( currentConditionalRect );
					conditionalButtonsContainer.anchoredPosition = conditionalButtonsContainer.anchoredPosition.WithY( 0 );

					clone.onClick.RemoveAllListeners();
					clone.onClick.AddListener( () =>
					{
						Clone( conditionalButton.conditionId );
						LevelEditorPlaySound("sndEditorPanelCreate", "LevelEditorParent");
					} );

					edit.onClick.RemoveAllListeners();
					edit.onClick.AddListener( () =>
					{
						Edit( conditionalButton.conditionId );
						LevelEditorPlaySound("sndButtonClick", "LevelEditorParent");
					} );

					delete.onClick.RemoveAllListeners();
					delete.onClick.AddListener( () => CheckDelete( conditionalButton.conditionId ) );
				};
				// onPointerEnter and onPointerExit are assigned rather than added, and each button
				// is a fresh instance, so handlers never stack.
				conditionalButton.eventTrigger.onPointerExit = data => { conditionalButtonsContainer.gameObject.SetActive( false ); };
				conditionalButton.conditional.enabled = !showingAllConditionals;
				if ( !showingAllConditionals )
				{
					// A null result means the event does not use this conditional, false means it
					// is attached, and true means it is attached negated.
					bool? res = currentPanel.currentLevelEvent.HasConditional( conditional.id );
					conditionalButton.Selected = res.HasValue;
					conditionalButton.Negated = res == true;
					conditionalButton.conditional.onClick.AddListener( () => ToggleConditionalButton( conditionalButton ) );
				}
			}
			// Moving the bar to the end of its siblings makes it draw above the buttons.
			conditionalButtonsContainer.SetAsLastSibling();

			RectTransform lastButton = conditionalButtons.Count > 0 ? conditionalButtons[conditionalButtons.Count - 1].GetComponent<RectTransform>() : addNewButton;
			// The content ends below the last button plus bottomPadding. For example, a last
			// button at y -85 with height 20 and bottomPadding 10 gives (-85 - 30) * -1 = 115.
			float contentHeight = ( lastButton.anchoredPosition.y - ( lastButton.sizeDelta.y + bottomPadding ) ) * -1f;
			UpdateContentHeight( contentHeight );
		}

		public void ShowCurrentPanel()
		{
			LevelEventControl_Base lvc = currentPanel.currentEventControl;
			// currentPanel is cleared, so the next OnEnable opens the list of all conditionals
			// unless a caller sets it again.
			currentPanel = null;
			lvc.ShowDataOnInspector();
			gameObject.SetActive( false );
			LevelEditorPlaySound( "sndButtonClick", "LevelEditorInspectorPanel" );
		}

		public void AddNew()
		{
			editingId = GetUniqueId();
			// When only constant types are allowed, the new conditional is a Language conditional.
			// Otherwise it is a LastHit conditional. The tag defaults to the id as text.
			var conditional = !ShowOnlyConstantConditionals ? (Conditional) new Conditional_LastHit( editingId ) : new Conditional_Language( editingId );
			conditional.tag = editingId.ToString();
			conditional.description = string.Empty;
			editor.conditionals.Add( conditional );
			LevelEditorPlaySound( "sndEditorPanelCreate", "LevelEditorInspectorPanel" );

			// If we opened from a panel, saved the conditional on the currentLevelEvent
			if ( !showingAllConditionals )
			{
				// In the event mode, the new conditional is attached to the event immediately, not
				// negated.
				currentPanel.currentLevelEvent.SetConditional( editingId, false );
				currentPanel.currentEventControl.UpdateUIInternal();
			}
			Edit( editingId );
		}


		public void DetachFromEvent()
		{
			foreach ( var conditional in conditionalButtons )
			{
				if ( conditional.Selected )
				{
					// forceDisable skips the click cycle and always detaches.
					ToggleConditionalButton( conditional, true );
				}
			}
			LevelEditorPlaySound("sndButtonClick", "LevelEditorInspectorPanel");

		}

		/// <summary>
		/// Each click moves the button from unselected to selected, from selected to negated, and
		/// from negated back to unselected. The resulting state is written to the event, where a
		/// null state removes the link.
		/// </summary>
		private void ToggleConditionalButton( ConditionalButton conditionalButton, bool forceDisable = false )
		{
			if ( forceDisable )
			{
				conditionalButton.Selected = false;
				conditionalButton.Negated = false;
			}
			else if ( conditionalButton.Selected )
			{
				if ( conditionalButton.Negated )
				{
					conditionalButton.Selected = false;
					conditionalButton.Negated = false;
					LevelEditorPlaySound( "sndButtonClick", "LevelEditorInspectorPanel" );
				}
				else
				{
					conditionalButton.Negated = true;
					LevelEditorPlaySound( "sndButtonClick", "LevelEditorInspectorPanel" );
				}
			}
			else
			{
				conditionalButton.Selected = true;
				conditionalButton.Negated = false;
				LevelEditorPlaySound( "sndButtonClickOn", "LevelEditorInspectorPanel" );
			}

			if ( conditionalButton.Selected )
			{
				currentPanel.currentLevelEvent.SetConditional( conditionalButton.conditionId, conditionalButton.Negated );
			}
			else
			{
				currentPanel.currentLevelEvent.SetConditional( conditionalButton.conditionId, null );
			}
			currentPanel.currentEventControl.UpdateUIInternal();
		}

		public void UpdateConditional()
		{
			// Requires that editingId exist in editor.conditionals. The entry is replaced by a new
			// object from the active inspector's Save, so any references to the old object go
			// stale.
			int index = editor.conditionals.FindIndex( conditional => conditional.id == editingId );
			ConditionalType currentType = conditionalsToShow[typeDropdown.value];
			editor.conditionals[index] = conditionalsInspectors.Single( inspector => inspector.typeName == currentType ).Save( editingId );
			// An empty tag falls back to the id as text, and an empty description falls back to
			// the conditional's ToString.
			editor.conditionals[index].tag = string.IsNullOrEmpty( tagText.text ) ? editor.conditionals[index].id.ToString() : tagText.text;
			editor.conditionals[index].description = string.IsNullOrEmpty( descriptionText.text ) ? editor.conditionals[index].ToString() : descriptionText.text;
			namePlaceholder.text = editor.conditionals[index].description;
		}

		public void Clone( int id )
		{
			int index = editor.conditionals.FindIndex( c => c.id == id );
			Conditional original = editor.conditionals[index];
			// The copy is inserted directly after the original with a fresh id, and its
			// description gets a localized suffix.
			int newId = GetUniqueId();
			Conditional newConditional = editor.conditionals[index].CopyWithId( newId );
			newConditional.description = original.description + " " + RDString.Get( "editor.Conditionals.clone" );
			index++;
			editor.conditionals.Insert( index, newConditional );
			ShowListPanel( true );
		}

		public void Edit( int id )
		{
			editingId = id;
			var conditional = editor.conditionals.Find( c => c.id == editingId );
			// Assigning the tag and description text below fires their listeners, which call
			// UpdateConditional on editingId.
			ShowListPanel( false );
			tagText.text = conditional.tag;
			descriptionText.text = conditional.description;
			// The dropdown is narrowed to constant types only when the conditional being edited is
			// itself constant. An attached dynamic one keeps the full list, so its type can still
			// be shown.
			conditionalsToShow = ShowOnlyConstantConditionals && constantConditionalTypes.Contains( conditional.type ) ? constantConditionalTypes : allConditionalTypes;
			typeDropdown.ClearOptions();
			RDEditorUtils.AddOptionsWithEnumArray( typeDropdown, conditionalsToShow );
			typeDropdown.value = conditionalsToShow.IndexOf( conditional.type );
			// Called directly as well, because setting typeDropdown.value fires its listener only
			// when the value changes.
			UpdateType( conditional.type );
			conditionalsInspectors.Single( inspector => inspector.typeName == conditional.type ).UpdateData( conditional );
		}

		public void EditDelete()
		{
			CheckDelete( editingId );
		}

		public void TogglePopup( bool show )
		{
			var endScaleValue = show ? Vector3.one : Vector3.zero;
			var endScaleEase = show ? Ease.OutBack : Ease.InBack;
			if ( show )
			{
				popup.gameObject.SetActive( true );
				editor.popupBackground.SetActive( true );
				LevelEditorPlaySound( "sndEditorPopupSmall", "LevelEditorInspectorPanel" );
			}
			if ( !show && popup.gameObject.activeSelf )
			{
				LevelEditorPlaySound( "sndEditorPopdownSmall", "LevelEditorInspectorPanel" );
			}
			var initialScaleValue = show ? Vector3.zero : Vector3.one;
			// DOKill stops any running scale tween so that rapid toggles don't fight. The scale is
			// then reset to the start value, so each toggle animates from its starting scale.
			popup.DOKill();
			popup.localScale = initialScaleValue;
			// SetUpdate(true) runs the tween on unscaled time. On hide, the popup is deactivated
			// only after the shrink finishes. The close sound plays only if the popup was open.
			popup.DOScale( endScaleValue, popupAnimDuration )
				.SetEase( endScaleEase )
				.SetUpdate( true )
				.OnComplete( () =>
				{
					if ( !show )
					{
						popup.gameObject.SetActive( false );
					}
				} );
		}

		private void CheckDelete( int id )
		{
			List<LevelEventControl_Base> eventsWithCondition = new List<LevelEventControl_Base>();
			foreach ( var eventControl in editor.eventControls )
			{
				// This collects every event that references the id, whether attached or negated.
				// With none, deletion is immediate. Otherwise the dialog reports how many events
				// will lose it.
				if ( eventControl.levelEvent.HasConditional( id ) != null )
				{
					eventsWithCondition.Add( eventControl );
				}
			}
			if ( eventsWithCondition.Count == 0 )
			{
				Delete( eventsWithCondition, id );
				LevelEditorPlaySound( "sndEditorPanelDelete", "LevelEditorInspectorPanel" );
				return;
			}
			string dialogText = string.Empty;
			if ( eventsWithCondition.Count == 1 )
			{
				dialogText = RDString.Get( "editor.Conditionals.deleteDialogSingle" );
			}
			else
			{
				dialogText = RDString.Get( "editor.Conditionals.deleteDialog" ).Replace( "[eventsNumber]", eventsWithCondition.Count.ToString() );
			}
			editor.dialog.Show( dialogText, new[] { RDString.Get( "editor.dialog.cancel" ), RDString.Get( "editor.Conditionals.delete" )}, option =>
			{
				editor.dialog.Hide( () =>
				{
					// Option 1 is the second button, "delete". Deletion waits until the dialog has
					// finished hiding.
					if ( option == 1 )
					{
						Delete( eventsWithCondition, id );
						LevelEditorPlaySound( "sndEditorPanelDelete", "LevelEditorInspectorPanel" );
					}
				} );
			} );
		}

		private void Delete( List<LevelEventControl_Base> eventsWithCondition, int id )
		{
			editor.conditionals.RemoveAll( c => c.id == id );
			foreach ( var eventControl in eventsWithCondition )
			{
				// Detaches the removed id from each affected event and refreshes that event's
				// control, so no event keeps a dangling reference.
				eventControl.levelEvent.SetConditional( id, null );
				eventControl.UpdateUIInternal();
			}
			conditionalButtonsContainer.gameObject.SetActive( false );
			ShowListPanel( true );
		}

		private int GetUniqueId()
		{
			// Returns the smallest positive id not in use. For example, with ids 1, 2 and 4, it
			// tries 1 and 2, then returns 3.
			int uniqueId = 0;
			bool foundDuplicate = false;
			do
			{
				var lastUsedId = uniqueId;
				uniqueId = lastUsedId + 1;
				foundDuplicate = editor.conditionals.Find( c => c.id == uniqueId ) != null;
			}
			while ( foundDuplicate );
			return uniqueId;
		}

		private void UpdateType( ConditionalType currentType )
		{
			foreach ( var currentInspector in conditionalsInspectors )
			{
				if ( currentInspector.typeName == currentType )
				{
					currentInspector.container.SetActive( true );
					// The delete button is placed below the active inspector. For example, an
					// inspector at y -40 with height 100 and bottomPadding 10 puts it at -150.
					// With a delete button 20 tall, the content height is (-150 - 30) * -1 = 180.
					float inspectorHeight = ( currentInspector.rectTransform.anchoredPosition.y - ( currentInspector.rectTransform.sizeDelta.y + bottomPadding ) );
					deleteButton.anchoredPosition = deleteButton.anchoredPosition.WithY( inspectorHeight );
					float contentHeight = ( inspectorHeight - ( deleteButton.sizeDelta.y + bottomPadding ) ) * -1f;
					UpdateContentHeight( contentHeight );
					// Saves the conditional as the newly chosen type. The placeholder then shows
					// its ToString, which replaces the description that UpdateConditional put
					// there.
					UpdateConditional();
					Conditional conditional = editor.conditionals.Find( c => c.id == editingId );
					namePlaceholder.text = conditional.ToString();
				}
				else
				{
					currentInspector.container.SetActive( false );
				}
			}
		}

		private void UpdateContentHeight( float height )
		{
			// For example, a computed height of 60 becomes 101.
			height = Mathf.Max( height, MinPanelHeight );
			rectTransform.sizeDelta = rectTransform.sizeDelta.WithY( height );
			editor.inspectorPanelManager.UpdateContentHeight( rectTransform );
		}
	}
}
