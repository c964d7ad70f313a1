/*
 * Inspector panel for oneshot beat events. UpdateUIInternal copies an event's fields into the
 * toggles and input fields and decides which groups are shown and where they sit. SaveInternal
 * parses the fields back, validates the event and redraws the panel. The subdivision buttons, the
 * tick label and the Clone, break and switch actions all edit the current event through these two
 * methods or through the editor. showingSubdivTick is shared state that makes the tick field show
 * and save either the tick or the subdivision tick override.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_AddOneshotBeat : InspectorPanel
	{
		/// <summary>
		/// Content height before layout; UpdateUIInternal subtracts 34 when subdivisions show and
		/// PropertyHeight when hold shows, e.g. both give 84 - 34 - 17 = 33.
		/// </summary>
		private const float DefaultHeight = 84f;
		private const float PropertyHeight = 17f;
		/// <summary>
		/// Starting anchor Y for both the break/wave holder and the hold cue field, which are moved
		/// down by the same steps.
		/// </summary>
		private const float SubdivAnchorY = -69f;
		
		public Toggle useSubdiv;
		public Toggle skipshot;
		public Toggle heartshot;
		public Toggle freezeshot;
		public Toggle burnshot;
		public Toggle heldshot;
		public Image subdivIcon;
		public Sprite[] subdivIconSprites;
		// 0: squareshot, 1: triangleshot, 2: squareshot button, 3: triangleshot button
		public InputField tick;
		public Button tickLabel;
		/// <summary>
		/// When true, the tick field edits subdivTickOverride instead of tick; the flag is kept
		/// only for triangle burnshots.
		/// </summary>
		private bool showingSubdivTick;
		public InputField loops;
		public InputField loopInterval;
		public GameObject loopIntervalProperty;
		public GameObject subdivisionsContainer;
		public InputField subdivisions;
		public RDEventTrigger[] subdivButtons;
		public Image firstSubdivButtonIcon;
		public Color subdivButtonOnColor;
		public Color subdivButtonOffColor;
		public Color subdivButtonExtraColor;
		public InputField delay;
		public GameObject delayProperty;
		public GameObject heart;
		public GameObject subdivSoundField;
		public GameObject holdCueField;
		public ToggleGroup subdivSound;
		public ToggleGroup holdCue;
		public GameObject breakButton;
		public GameObject switchToSetWave;
		public RectTransform breakWaveHolder;
		public GameObject beatsoundContainer;
		public InputField beatsound;

		private void Awake()
		{
			base.Awake();
			// Edits to the first group also show the event control's borders; the second group
			// registers listeners without that action.
			AddOnEditListeners(() => currentEventControl.ShowBorders(true), loops, loopInterval, delay, freezeshot, burnshot, heldshot, useSubdiv, subdivisions);
			AddOnEditListeners(null, tick, skipshot, heartshot, subdivSound, holdCue, beatsound);
			for (var i = 0; i < subdivButtons.Length; i++)
			{
				// Buttons are numbered from 1, so the button at index i sets subdivisions to i +
				// 1.
				var buttonIndex = i + 1;
				var button = subdivButtons[i];
				button.onPointerDown = e =>
				{
					if (e.button == PointerEventData.InputButton.Left)
					{
						PlaySquareshotSoundAndSetSubdiv(buttonIndex);
					}
				};
				button.onPointerEnter = e =>
				{
					LevelEvent_AddOneshotBeat currentLevelEvent = (LevelEvent_AddOneshotBeat)this.currentLevelEvent;
					// While dragging, subdivisions are set only when the value changes, so the
					// sound does not replay for the current value.
					if (e.dragging && e.button == PointerEventData.InputButton.Left
					    && currentLevelEvent.subdivisions != buttonIndex)
					{
						PlaySquareshotSoundAndSetSubdiv(buttonIndex);
					}
				};
			}
			tickLabel.onClick.AddListener(() =>
			{
				showingSubdivTick = !showingSubdivTick;
				UpdateUI(currentLevelEvent as LevelEvent_AddOneshotBeat);
			});
			// The beat sound field is shown only in dev builds.
			beatsoundContainer.SetActive(RDBase.isDev);
		}

		public override void UpdateUIInternal(LevelEvent_Base levelEvent)
		{
			var data = (LevelEvent_AddOneshotBeat) levelEvent;
			position.barAndBeat = data.barAndBeat;
			var isTriangle = data.freezeBurnMode == FreezeBurnMode.Burnshot && data.pulseType == OneshotPulseType.Triangle;
			// Leaving a triangle burnshot turns off the subdivision tick view.
			showingSubdivTick &= isTriangle;
			var tickText = tickLabel.GetComponent<Text>();
			tickText.raycastTarget = isTriangle;
			tickText.color = showingSubdivTick ? gc.colorPalette[1] : Color.white;
			tickLabel.GetComponent<RDColorHoverEventTrigger>().exitColor = tickText.color;
			tick.text = !showingSubdivTick ? data.tick.ToString() : data.subdivTickOverride.ToString();
			loops.text = data.loops.ToString();
			loopInterval.text = data.interval.ToString();
			useSubdiv.isOn = data.pulseType == OneshotPulseType.Square || data.pulseType == OneshotPulseType.Triangle;
			skipshot.isOn = data.skipshot;
			heartshot.isOn = data.pulseType == OneshotPulseType.Heart;
			var freezeshot = data.freezeBurnMode == FreezeBurnMode.Freezeshot;
			var burnshot = data.freezeBurnMode == FreezeBurnMode.Burnshot;
			this.freezeshot.isOn = freezeshot;
			this.burnshot.isOn = burnshot;
			heldshot.isOn = data.hold;
			// The interval field shows when there are loops, a freeze or burn mode, a hold or a
			// skipshot.
			loopIntervalProperty.SetActive(data.loops > 0 | freezeshot | burnshot || data.hold || data.skipshot);
			var subdiv = data.pulseType == OneshotPulseType.Square || data.pulseType == OneshotPulseType.Triangle;
			subdivSoundField.gameObject.SetActive(subdiv);
			RDEditorUtils.SetValue(subdivSound, data.subdivSound ? "on" : "off");
			holdCueField.gameObject.SetActive(data.hold);
			RDEditorUtils.SetValue(holdCue, data.holdCue.ToString());
			delayProperty.SetActive(freezeshot);
			delay.text = data.delay.ToString();
			breakButton.SetActive(data.loops > 0);
			switchToSetWave.SetActive(data.loops == 0);
			var breakWaveHolderAnchorY = SubdivAnchorY;
			var holdCueFieldAnchorY = SubdivAnchorY;
			var contentHeight = DefaultHeight;
			// Example: with subdivisions and hold both shown, the holder sits at -69 - 34 - 17 =
			// -120 and the hold cue field at -103.
			if (subdiv)
			{
				breakWaveHolderAnchorY -= 34f;
				holdCueFieldAnchorY -= 34f;
				contentHeight -= 34f;
			}
			if (data.hold)
			{
				breakWaveHolderAnchorY -= PropertyHeight;
				contentHeight -= PropertyHeight;
			}
			var isTriangleshot = data.pulseType == OneshotPulseType.Triangle;
			subdivisionsContainer.SetActive(subdiv);
			subdivIcon.sprite = subdivIconSprites[isTriangleshot ? 1 : 0];
			if (subdiv)
			{
				UpdateSubdivButtons(data.subdivisions);
				subdivisions.text = data.subdivisions.ToString();
			}
			
			RDUtils.AnchorPosY(breakWaveHolder, breakWaveHolderAnchorY);
			RDUtils.AnchorPosY(holdCueField.GetComponent<RectTransform>(), holdCueFieldAnchorY);
			content.sizeDelta = content.sizeDelta.WithY(contentHeight);
			beatsound.text = data.sound?.filename;
		}

		protected override void SaveInternal(LevelEvent_Base levelEvent)
		{
			var data = (LevelEvent_AddOneshotBeat) levelEvent;
			if (showingSubdivTick)
			{
				data.subdivTickOverride = float.Parse(tick.text);
			}
			else
			{
				data.tick = float.Parse(tick.text);	
			}
			// Square is saved here and becomes Triangle below when subdivisions exceed 1;
			// heartshot counts only when subdivisions are off.
			data.pulseType = useSubdiv.isOn ? OneshotPulseType.Square : heartshot.isOn ? OneshotPulseType.Heart : OneshotPulseType.None;
			data.freezeBurnMode = freezeshot.isOn ? FreezeBurnMode.Freezeshot : burnshot.isOn ? FreezeBurnMode.Burnshot : FreezeBurnMode.Normal;
			if (useSubdiv.isOn)
			{
				var subdiv = int.Parse(subdivisions.text);
				data.subdivisions = subdiv;
				if (subdiv > 1)
				{
					data.pulseType = OneshotPulseType.Triangle;
				}
			}
			else
			{
				data.subdivisions = 0;
			}
			data.skipshot = skipshot.isOn;
			data.hold = heldshot.isOn;
			data.interval = float.Parse(loopInterval.text);
			var loopCount = int.Parse(loops.text);
			// When loops go from 0 to a positive count, the parsed interval is replaced by twice
			// the tick, e.g. tick 0.5 gives interval 1.
			if (loopCount > 0 && data.loops == 0)
			{
				data.interval = data.tick * 2;
			}
			data.loops = loopCount;
			data.delay = float.Parse(delay.text);
			// Only fields that are currently shown are read, so hidden toggles keep their stored
			// values.
			if (subdivSoundField.gameObject.activeSelf)
			{
				data.subdivSound = RDEditorUtils.GetBoolValueFromActiveToggle(subdivSound);
			}
			if (holdCueField.gameObject.activeSelf)
			{
				data.holdCue = 
					RDEditorUtils.GetEnumValueFromActiveToggle(holdCue, HoldCueType.Auto);
			}
			// Validate and the freeze/burn position cap run before the panel is redrawn from the
			// event.
			data.Validate();
			data.CapXPosForPositiveFreezeBurnCueTime();
			data.sound = RDUtils.IsNullOrEmpty(beatsound.text)
				? null
				: new SoundDataStruct(beatsound.text, 100, 100, 0, 0);
			UpdateUIInternal(levelEvent);
		}

		public void SwitchControlToSayReadyGetSetGo()
		{
			editor.SetLevelEventControlType(LevelEventType.SayReadyGetSetGo);
		}

		public void Clone()
		{
			var newData = new LevelEvent_AddOneshotBeat();
			newData.CopyFrom(currentEventControl.levelEvent);
			newData.bar = currentEventControl.levelEvent.bar;
			// The copy is placed one loop interval to the right: the beat is turned into a
			// timeline x position, shifted by interval times cellWidth, and turned back into bar
			// and beat.
			var interval = float.Parse(loopInterval.text);
			newData.beat = currentEventControl.levelEvent.beat;
			var pos = timeline.GetPosXFromBarAndBeat(newData.barAndBeat);
			pos += interval * cellWidth;
			newData.barAndBeat = timeline.GetBarAndBeatWithPosX(pos);
			var newControl = editor.CreateEventControl(newData, newData.defaultTab);
			editor.SelectEventControl(newControl);
			newControl.UpdateUI();
			loopInterval.text = interval.ToString();
		}


		private void Update()
		{
			// The heart object is visible only while Left Shift and H are both held.
			bool isHeart = Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.H);
			heart.GetComponent<RectTransform>().localScale = isHeart ? Vector3.one : Vector3.zero;
		}

		public void UpdateSubdivButtons(int subdiv)
		{
			// Above 5 subdivisions every button takes the extra color instead of lighting the
			// first n.
			var isExtra = subdiv > 5;
			for (var i = 0; i < subdivButtons.Length; i++)
			{
				var image = subdivButtons[i].GetComponent<Image>();
				if (isExtra)
				{
					image.color = subdivButtonExtraColor;
				}
				else
				{
					var subdivOn = i < subdiv;
					image.color = subdivOn ? subdivButtonOnColor : subdivButtonOffColor;
				}
			}
			// Sprites 2 and 3 are the button icons; the triangle icon shows once subdivisions
			// exceed 1.
			firstSubdivButtonIcon.sprite = subdivIconSprites[subdiv > 1 ? 3 : 2];
		}

		public void SwitchControlToSetOneshotWave()
		{
			using var _ = new SaveStateScope();
			LevelEditorPlaySound("sndEditorEventCreate", "LevelEditorActive");
			editor.SetLevelEventControlType(LevelEventType.SetOneshotWave, true);
		}

		public void BreakIntoOneshotBeats()
		{
			using var _1 = new SaveStateScope();
			LevelEditorPlaySound("sndEditorEventBreak", "LevelEditorActive");
			var data = (LevelEvent_AddOneshotBeat)currentEventControl.levelEvent;
			// Creates loops + 1 single events, each shifted by i times the interval; e.g. 2 loops
			// with interval 1 give offsets 0, 1 and 2. The original event is deleted afterwards.
			for (var i = 0; i < data.loops + 1; i++)
			{
				var newData = new LevelEvent_AddOneshotBeat();
				newData.CopyBasePropertiesFrom(data, true, true);
				newData.tick = data.tick;
				newData.freezeBurnMode = data.freezeBurnMode;
				newData.delay = data.delay;
				// The interval is copied only for freeze or burn mode with a nonzero delay.
				if (newData.freezeBurnMode != FreezeBurnMode.Normal && newData.delay != 0)
				{
					newData.interval = data.interval;
				}
				newData.pulseType = data.pulseType;
				if (newData.pulseType == OneshotPulseType.Square || newData.pulseType == OneshotPulseType.Triangle)
				{
					newData.subdivisions = data.subdivisions;
				}
				newData.sound = RDUtils.IsNullOrEmpty(beatsound.text)
					? null
					: new SoundDataStruct(beatsound.text, 100, 100, 0, 0);
				var newControl = editor.CreateEventControl(newData, newData.defaultTab);
				var interval = i * data.interval;
				newData.beat += interval;
				// The shifted beat is converted to a timeline x position and back, so bar and beat
				// are recomputed by the timeline.
				var pos = timeline.GetPosXFromBarAndBeat(newControl.levelEvent.barAndBeat);
				newControl.levelEvent.barAndBeat = timeline.GetBarAndBeatWithPosX(pos);
				newControl.UpdateUI();
			}

			editor.DeleteEventControl(currentEventControl);
		}

		private void PlaySquareshotSoundAndSetSubdiv(int buttonIndex)
		{
			// Button 1 plays the squareshot sound; button n plays sndTriangleshot followed by n.
			var soundClip = buttonIndex == 1 ? "sndSquareshot" : "sndTriangleshot" + buttonIndex.ToString();
			LevelEditorPlaySound(soundClip, "LevelEditorActive");
			subdivisions.text = buttonIndex.ToString();
			SaveInternal(currentLevelEvent);
			currentEventControl.UpdateUI();
			currentEventControl.ShowBorders(true);
		}
		
	}
}
