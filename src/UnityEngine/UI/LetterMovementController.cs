/*
 * Animates chosen characters of a text by computing a per-character offset, which a
 * LetterMovementTMP or LetterMovement component on the same object applies in UpdateGraphic.
 * AddCharIndex registers a character with a shake, wave or swirl type and its multipliers, and
 * ClearAllChars zeroes their offsets and empties the set. Update runs only while time scale is
 * nonzero or ignoreTimescale is set; it moves characters when any are registered, then always
 * refreshes the graphic. Shake offsets are redrawn once per letterShakeInterval of unscaled time,
 * while wave and swirl are recomputed every frame from unscaled time.
 */
using System;
using RDTools;
using UnityEngine;
using TMPro;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class LetterMovementController : MonoBehaviour
	{
		/// <summary>
		/// Keyed by character index; the first registration for an index wins and later ones are
		/// ignored.
		/// </summary>
		Dictionary<int, CharMovementInfo> charsToMove =
			new Dictionary<int, CharMovementInfo>();

		[NonSerialized]
		public Dictionary<int, Vector3> charOffsets =
			new Dictionary<int, Vector3>();

		public bool ignoreTimescale;

		[Header("Shake")]
		public float letterShakeRadius;
		public float letterShakeInterval;
		float letterShakeTime;
		bool applyShakes;

		[Header("Wave")]
		public float letterWaveFrequency;
		public float letterWaveHeight;
		public float letterWavePhasePerChar;

		[Header("Swirl")]
		public float letterSwirlFrequency;
		public float letterSwirlRadius;
		public float letterSwirlPhasePerChar;

		LetterMovement textMovementComp;
		LetterMovementTMP tmpMovementComp;

		bool isTMP;
		bool hasMovingText; //text with shake values

		void Awake()
		{
			TMP_Text tmpComp = GetComponent<TMP_Text>();
			// One graphic component is chosen here: LetterMovementTMP when a TMP_Text exists,
			// LetterMovement otherwise, and UpdateGraphic calls only that one.
			isTMP = tmpComp != null;

			if (isTMP)
			{
				tmpMovementComp = GetComponent<LetterMovementTMP>();
			}
			else
			{
				textMovementComp = GetComponent<LetterMovement>();
			}
		}

		void Update()
		{
			if (Time.timeScale == 0f && !ignoreTimescale)
			{
				return;
			}

			if (hasMovingText)
			{
				MoveAllChars();
			}

			UpdateGraphic();
		}

		void UpdateGraphic()
		{
			if (isTMP)
			{
				tmpMovementComp.UpdateGraphic();
			}
			else
			{
				textMovementComp.UpdateGraphic();
			}
		}

		public void AddCharIndex(int charIndex, LetterMovementType movementType, float[] multipliers)
		{
			if (movementType == LetterMovementType.None)
			{
				return;
			}

			if (charsToMove.ContainsKey(charIndex))
			{
				return;
			}

			charsToMove[charIndex] = new CharMovementInfo(charIndex, movementType, multipliers);

			if (hasMovingText == false)
			{
				hasMovingText = true;
			}

			// forceShake gives a shake character an offset at once instead of waiting for the next
			// shake interval.
			MoveChar(charIndex, true);
		}

		public void ClearAllChars()
		{
			foreach (int key in charsToMove.Keys)
			{
				charOffsets[key] = Vector3.zero;
			}

			charsToMove.Clear();

			hasMovingText = false;
			letterShakeTime = 0;

			UpdateGraphic();
		}

		void MoveChar(int charIndex, bool forceShake = false)
		{
			LetterMovementType movementType = charsToMove[charIndex].movementType;
			// Shake reads one multiplier while wave and swirl read two, so multipliers needs at
			// least that many entries.
			float[] multipliers = charsToMove[charIndex].multipliers;

			switch (movementType)
			{
				case LetterMovementType.Shake:
					if ((applyShakes || forceShake))
					{
						ShakeChar(charIndex, multipliers[0]);
					}
					break;
				case LetterMovementType.Wave:
					WaveChar(charIndex, multipliers[0], multipliers[1]);
					break;
				case LetterMovementType.Swirl:
					SwirlChar(charIndex, multipliers[0], multipliers[1]);
					break;
			}
		}

		void MoveAllChars()
		{
			// Example: with an interval of 0.1 at 60 fps, about every sixth frame sets
			// applyShakes, and it is reset after the pass, so only that frame redraws shake
			// offsets.
			letterShakeTime += Time.unscaledDeltaTime;

			//applies shake randomness
			if (letterShakeTime >= letterShakeInterval)
			{
				applyShakes = true;

				letterShakeTime = 0;
			}

			//applies any sin/cos waves every frame
			foreach (int key in charsToMove.Keys)
			{
				MoveChar(key);
			}

			applyShakes = false;
		}

		void ShakeChar(int charIndex, float radiusMultiplier)
		{
			float radius = letterShakeRadius * radiusMultiplier;

			charOffsets[charIndex] = new Vector3(UnityEngine.Random.Range(-radius, radius), UnityEngine.Random.Range(-radius, radius));
		}

		void WaveChar(int charIndex, float frequencyMultiplier, float heightMultiplier)
		{
			// The phase term shifts each character in time, e.g. index 3 with 0.1 phase per
			// character moves as the first character will 0.3 seconds later.
			float sine = Mathf.Sin((Time.unscaledTime + charIndex * letterWavePhasePerChar) * letterWaveFrequency * frequencyMultiplier) * letterWaveHeight * heightMultiplier;

			charOffsets[charIndex] = Vector3.up * sine;
		}

		void SwirlChar(int charIndex, float frequencyMultiplier, float radiusMultiplier)
		{
			float sineX = Mathf.Sin((Time.unscaledTime + charIndex * letterSwirlPhasePerChar) * letterSwirlFrequency * frequencyMultiplier) * letterSwirlRadius * radiusMultiplier;
			float sineY = -Mathf.Cos((Time.unscaledTime + charIndex * letterSwirlPhasePerChar) * letterSwirlFrequency * frequencyMultiplier) * letterSwirlRadius * radiusMultiplier;

			// x gets -cos and y gets sin of the same angle, so the offset traces a circle of
			// radius letterSwirlRadius times the multiplier.
			charOffsets[charIndex] = new Vector3(sineY, sineX);
		}
	}

	/// <summary>
	/// Per-character record kept in charsToMove; charIndex repeats the dictionary key, and
	/// movementType and multipliers drive MoveChar.
	/// </summary>
	struct CharMovementInfo
	{
		public int charIndex;
		public LetterMovementType movementType;
		public float[] multipliers;

		public CharMovementInfo(int index, LetterMovementType movType, float[] mults)
		{
			charIndex = index;
			movementType = movType;
			multipliers = mults;
		}
	}
}
