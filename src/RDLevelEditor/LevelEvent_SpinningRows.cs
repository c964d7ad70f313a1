/*
 * Holds a row-rotation action and its parameters, tells the editor which fields apply to that
 * action, and at play time drives a spinning-rows controller. Run schedules its work on the
 * event's beat. Connect creates a controller on the other row if that row has none. Every other
 * action uses the controller reached through the row's targetCharacterRowEnt. The duration is
 * converted from beats to seconds once and shared by all tweens. GetTooltipText builds a
 * newline-joined summary using the same enable checks as the inspector.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, forcedOrder: 0)]
	public class LevelEvent_SpinningRows : LevelEvent_Base, IDurationHaver
	{
		[JsonProperty]
		public SpinningRowsAction action { get; set; }

		[JsonProperty(Function = nameof(EnableOtherRowIf))] [Row(false)]
		public int toRow { get; set; }

		[JsonProperty(Function = nameof(EnableAngleIf))] [InputField("°")]
		public float angle { get; set; }

		[JsonProperty("", "", "editor.NewWindowDance.amplitude", Function = nameof(EnableFrequencyAndAmplitudeIf))] [InputField("°")] [Off]
		public float? amplitude { get; set; } = 0f;

		[JsonProperty("", "", "editor.NewWindowDance.frequency", Function = nameof(EnableFrequencyAndAmplitudeIf))] [Off] [InputField("/beat")]
		public float? frequency { get; set; } = 0f;

		[JsonProperty(Function = nameof(EnableDoEffectsIf))]
		public bool doEffects { get; set; }
		
		[JsonProperty(Function = nameof(EnableDurationIf))] [InputField("beats")]
		public float duration { get; set; }
		
		[JsonProperty(Function = nameof(EnableDurationIf))]
		public Ease ease { get; set; } = Ease.Linear;

		/// <summary>
		/// Angle applies to the four actions that turn the row, once or continuously; every other
		/// action hides it.
		/// </summary>
		public bool EnableAngleIf()
		{
			switch (action)
			{
				case SpinningRowsAction.Rotate:
				case SpinningRowsAction.ConstantRotation:
				case SpinningRowsAction.Split:
				case SpinningRowsAction.Merge:
					return true;
			}

			return false;
		}
		
		public bool EnableOtherRowIf() => action is SpinningRowsAction.Connect;
		public bool EnableFrequencyAndAmplitudeIf() => action is SpinningRowsAction.WavyRotation;
		public bool EnableDoEffectsIf() => action is SpinningRowsAction.Merge;
		/// <summary>
		/// Duration and ease are shown for the actions whose Run branch passes realDuration and
		/// ease to a tween: the angle actions and wavy rotation.
		/// </summary>
		public bool EnableDurationIf() => EnableAngleIf() || EnableFrequencyAndAmplitudeIf();

		public override void Run()
		{
			RunOnBeat(() =>
			{
				var rowEnt = game.rows[row].ent;
				var otherRowEnt = game.rows[toRow].ent;

				var spinningRowsController = rowEnt.targetCharacterRowEnt.spinningRowsController;
				// Looked up before branching; the Connect branch goes through otherRowEnt instead
				// and does not use rowData.
				var rowData = spinningRowsController?.spinningRows[rowEnt];

				// Seconds for duration beats counted from beat - 1f, the same start position every
				// event here passes to the conductor.
				float realDuration = conductor.DurationBeatsToTime(beat - 1f, duration);
				if (action == SpinningRowsAction.Connect)
				{
					// Lazily attaches a new SpinningRows controller as a child of the other row,
					// so the first Connect to that row creates it and later Connects reuse it.
					if (otherRowEnt.spinningRowsController == null)
					{
						var spinningRowsGameObject = new GameObject("Spinning Rows Controller");
						spinningRowsGameObject.transform.SetParent(otherRowEnt.transform, false);
						otherRowEnt.spinningRowsController = spinningRowsGameObject.AddComponent<SpinningRows>().Setup(otherRowEnt);
					}
					// The other row's controller takes in this row, making the other row the
					// receiving side.
					otherRowEnt.spinningRowsController.Connect(rowEnt);
				}
				else if (action == SpinningRowsAction.Disconnect)
				{
					// Disconnect goes through this row's controller, found via
					// targetCharacterRowEnt, not through toRow.
					spinningRowsController.Disconnect(rowEnt);
				}
				else
				{
					if (action is SpinningRowsAction.Rotate or SpinningRowsAction.Merge or SpinningRowsAction.Split)
					{
						// Rotate, Merge and Split all first tween this row by angle over
						// realDuration.
						rowData.Rotate(angle, realDuration, ease);
						if (action == SpinningRowsAction.Merge)
						{
							// Merge also rotates the controller's mainRow by the same angle and
							// eases both wave amplitudes to 0 over the same time, so both rows end
							// aligned and still.
							var mainRowData = spinningRowsController.spinningRows[spinningRowsController.mainRow];
							mainRowData.Rotate(angle, realDuration, ease);
							mainRowData.SetWavyAmpltiude(0f, realDuration, ease);
							rowData.SetWavyAmpltiude(0f, realDuration, ease);
							// The structural merge waits for the tweens: DelayedCall fires
							// realDuration seconds later, so a 1-second duration merges 1 second
							// after the event.
							DOVirtual.DelayedCall(realDuration, () =>
							{
								spinningRowsController.Merge(rowEnt, doEffects);
							});
						}
						else if (action == SpinningRowsAction.Split)
						{
							// Split happens at once, while the rotation tween is still running.
							spinningRowsController.Split(rowEnt);
						}
					}
					else if (action == SpinningRowsAction.ConstantRotation)
					{
						// angle is treated as degrees per beat; dividing by crotchet turns it into
						// a per-second rate, e.g. 90 / 0.5 = 180.
						rowData.SetConstantRotation(angle / conductor.crotchet, realDuration, ease);
					}
					else if (action == SpinningRowsAction.WavyRotation)
					{
						// A switched-off (null) amplitude or frequency leaves that wave value as
						// it is.
						if (amplitude.HasValue)
						{
							float amplitudeValue = amplitude.GetValueOrDefault();
							rowData.SetWavyAmpltiude(amplitudeValue, realDuration, ease);
						}

						if (frequency.HasValue)
						{
							float frequencyValue = frequency.GetValueOrDefault();
							// frequency is waves per beat, so 1 / frequency beats is one wave;
							// converting that to seconds and inverting gives waves per second. For
							// example, 2 per beat at 0.5 s per beat gives 0.25 s, which becomes 4.
							rowData.SetWavyFrequency(1f / conductor.DurationBeatsToTime(1f / frequencyValue), realDuration, ease);
						}
					}
				}
			});
		}

		public override string GetTooltipText()
		{
			string rowStr = editor.rowsData[row].GetRowString();
			var texts = new List<string>()
			{
				RDString.GetEnumValue(action),
			};

			// Connect shows the row pair as an arrow; other actions list the row, then only the
			// parameters their enable checks turn on.
			if (action == SpinningRowsAction.Connect)
			{
				string otherRowStr = editor.rowsData[toRow].GetRowString();
				texts.Add($"{rowStr} -> {otherRowStr}");
			}
			else
			{
				texts.Add(rowStr);
				if (EnableAngleIf())
				{
					texts.Add($"{RDString.Get("editor.SpinningRows.angle")} {angle}");
				}

				if (EnableFrequencyAndAmplitudeIf())
				{
					if (amplitude.HasValue)
					{
						texts.Add($"{RDString.Get("editor.NewWindowDance.amplitude")} {amplitude}");
					}
					if (frequency.HasValue)
					{
						texts.Add($"{RDString.Get("editor.NewWindowDance.frequency")} {frequency}");
					}
				}
			}

			return string.Join('\n', texts);
		}
	}
}
