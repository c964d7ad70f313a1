using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	/// <summary>
	/// Rows connected to a main row turn around its character: each row's angle is its set angle, plus what its constant
	/// rotation has turned, plus a sway (amplitude in degrees, frequency in cycles a second).
	/// </summary>
	public class SpinningRows : MonoBehaviour
	{
		public class RowData
		{
			public float angle;
			public float speed;
			public float spun;
			public float amplitude;
			public float frequency;
			private Tween angleTween;
			private Tween speedTween;
			private Tween amplitudeTween;
			private Tween frequencyTween;

			public float CurrentAngle(float time) => angle + spun + amplitude * Mathf.Sin(2f * (float)Math.PI * frequency * time);

			public void Rotate(float angle, float duration, Ease ease)
			{
				angleTween.Kill();
				angleTween = DOTween.To(() => this.angle, a => this.angle = a, angle, duration).SetEase(ease).Done();
			}

			public void SetConstantRotation(float speed, float duration, Ease ease)
			{
				speedTween.Kill();
				speedTween = DOTween.To(() => this.speed, s => this.speed = s, speed, duration).SetEase(ease).Done();
			}

			public void SetWavyAmpltiude(float amplitude, float duration, Ease ease)
			{
				amplitudeTween.Kill();
				amplitudeTween = DOTween.To(() => this.amplitude, a => this.amplitude = a, amplitude, duration).SetEase(ease).Done();
			}

			public void SetWavyFrequency(float frequency, float duration, Ease ease)
			{
				frequencyTween.Kill();
				frequencyTween = DOTween.To(() => this.frequency, f => this.frequency = f, frequency, duration).SetEase(ease).Done();
			}
		}

		public RowEntity mainRow;
		public Dictionary<RowEntity, RowData> spinningRows = new Dictionary<RowEntity, RowData>();

		private float time;

		public SpinningRows Setup(RowEntity row)
		{
			mainRow = row;
			spinningRows[row] = new RowData();
			return this;
		}

		/// <summary>
		/// The row leaves the room's layout for the main row's place, and shows no character of its own.
		/// </summary>
		public void Connect(RowEntity row)
		{
			spinningRows[row] = new RowData();
			row.targetCharacterRowEnt = mainRow;
			row.customPosition = true;
			row.character.visible = false;
		}

		public void Disconnect(RowEntity row)
		{
			spinningRows.Remove(row);
			row.targetCharacterRowEnt = row;
			row.customPosition = false;
			row.transform.localRotation = Quaternion.identity;
			row.Show(ShowAnimationType.InstantNoEffects, true, true);
			scnGame.instance.rooms[row.row.room].RepositionRowsAndStrips(false);
		}

		/// <summary>
		/// A merged row lies under the main row and shows nothing until it is split again.
		/// </summary>
		public void Merge(RowEntity row, bool doEffects)
		{
			row.Hide(true, doEffects);
		}

		public void Split(RowEntity row)
		{
			row.Show(ShowAnimationType.InstantWithEffects, true, false);
		}

		private void LateUpdate()
		{
			time += Time.deltaTime;
			foreach (KeyValuePair<RowEntity, RowData> spinning in spinningRows)
			{
				RowData data = spinning.Value;
				data.spun += data.speed * Time.deltaTime;
				if (spinning.Key != mainRow)
				{
					spinning.Key.transform.position = mainRow.transform.position;
				}
				spinning.Key.transform.localRotation = Quaternion.Euler(0f, 0f, data.CurrentAngle(time));
			}
		}
	}
}
