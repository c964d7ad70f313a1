/*
 * Editor panel for timing calibration. It shows latency, the per-player input offsets and the
 * visual offset, which RDCalibration stores in seconds, as whole milliseconds, and writes edits
 * back. Finishing an edit in any field triggers Save. The step and preset buttons change
 * RDCalibration directly and then call UpdateUI to refresh the fields. The hand images are
 * recoloured from the persisted P1/P2 swap flag, which SwapHands toggles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_Calibration : InspectorPanel
	{
		/// <summary>
		/// Ending an edit in any one field saves all four values, not just the edited one.
		/// </summary>
		private void Start()
		{
			this.latency.onEndEdit.AddListener(delegate(string text)
			{
				this.Save();
			});
			this.p1InputOffset.onEndEdit.AddListener(delegate(string text)
			{
				this.Save();
			});
			this.p2InputOffset.onEndEdit.AddListener(delegate(string text)
			{
				this.Save();
			});
			this.visualOffset.onEndEdit.AddListener(delegate(string text)
			{
				this.Save();
			});
		}

		public void UpdateUI()
		{
			// Converts seconds to rounded milliseconds, so 0.0456 becomes 46 and any
			// sub-millisecond part is dropped from the display.
			this.latency.text = Mathf.RoundToInt(RDCalibration.latency * 1000f).ToString();
			this.p1InputOffset.text = Mathf.RoundToInt(RDCalibration.calibration_i * 1000f).ToString();
			this.p2InputOffset.text = Mathf.RoundToInt(RDCalibration.calibration_i_P2_internal * 1000f).ToString();
			this.visualOffset.text = Mathf.RoundToInt(RDCalibration.calibration_v * 1000f).ToString();
			// When not swapped, the right hand gets the P1 colours and the left hand P2; swapping
			// reverses both the image and the background.
			bool getSwapP1AndP2Controls = Persistence.GetSwapP1AndP2Controls();
			this.rightHandImg.color = (getSwapP1AndP2Controls ? this.p2HandColor : this.p1HandColor);
			this.rightHandBg.color = (getSwapP1AndP2Controls ? this.p2BgColor : this.p1BgColor);
			this.leftHandImg.color = (getSwapP1AndP2Controls ? this.p1HandColor : this.p2HandColor);
			this.leftHandBg.color = (getSwapP1AndP2Controls ? this.p1BgColor : this.p2BgColor);
		}

		/// <summary>
		/// Each field must hold an integer, because int.Parse throws on anything else. Milliseconds
		/// are scaled back to seconds, so 46 becomes 0.046.
		/// </summary>
		private void Save()
		{
			float num = 0.001f;
			RDCalibration.latency = (float)int.Parse(this.latency.text) * num;
			RDCalibration.calibration_i = (float)int.Parse(this.p1InputOffset.text) * num;
			RDCalibration.calibration_i_P2_internal = (float)int.Parse(this.p2InputOffset.text) * num;
			RDCalibration.calibration_v = (float)int.Parse(this.visualOffset.text) * num;
			RDCalibration.Save();
		}

		public void IncreaseCalibration()
		{
			RDCalibration.IncreaseCalibration(false);
			this.UpdateUI();
		}

		public void DecreaseCalibration()
		{
			RDCalibration.DecreaseCalibration(false);
			this.UpdateUI();
		}

		public void IncreaseCalibrationP2()
		{
			RDCalibration.IncreaseCalibrationP2();
			this.UpdateUI();
		}

		public void DecreaseCalibrationP2()
		{
			RDCalibration.DecreaseCalibrationP2();
			this.UpdateUI();
		}

		public void IncreaseLatency()
		{
			RDCalibration.IncreaseLatency();
			this.UpdateUI();
		}

		public void DecreaseLatency()
		{
			RDCalibration.DecreaseLatency();
			this.UpdateUI();
		}

		public void IncreaseCalibrationV()
		{
			RDCalibration.IncreaseCalibrationV();
			this.UpdateUI();
		}

		public void DecreaseCalibrationV()
		{
			RDCalibration.DecreaseCalibrationV();
			this.UpdateUI();
		}

		/// <summary>
		/// The first argument is true for the slam preset and false for the tap preset below.
		/// </summary>
		public void SetSlamDefaults()
		{
			RDCalibration.SetToPresets(true, false);
			this.UpdateUI();
		}

		public void SetTapDefaults()
		{
			RDCalibration.SetToPresets(false, false);
			this.UpdateUI();
		}

		/// <summary>
		/// Flips the persisted swap flag, plays a cursor sound, then recolours the hands.
		/// </summary>
		public void SwapHands()
		{
			Persistence.SetSwapP1AndP2Controls(!Persistence.GetSwapP1AndP2Controls());
			base.LevelEditorPlaySound("sndPagerCursorMove", "LevelEditorInspectorPanel", 1f, 1f, 0f);
			this.UpdateUI();
		}

		public InputField latency;

		public InputField p1InputOffset;

		public InputField p2InputOffset;

		public InputField visualOffset;

		public Image leftHandImg;

		public Image leftHandBg;

		public Image rightHandImg;

		public Image rightHandBg;

		public Color p1HandColor;

		public Color p1BgColor;

		public Color p2HandColor;

		public Color p2BgColor;
	}
}
