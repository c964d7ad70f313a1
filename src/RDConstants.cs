/*
 * Central asset of shared references and tuning numbers. It holds the audio mixer, manager and
 * scene prefabs, editor control prefabs, font packs, start sprites per language, colour lists,
 * curves and per-scene animation values. It is reached through the static data property, which
 * keeps one instance for the whole run.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class RDConstants : ScriptableObject
{
	/// <summary>
	/// Pairs a language with the sprite to show for it; startLocalizations and start2PLocalizations
	/// each hold a list of these.
	/// </summary>
	[Serializable]
	public class StartLocalization
	{
		public SystemLanguage language;
		public Sprite sprite;
	}

	static RDConstants _data;

	public static RDConstants data
	{
		get
		{
			// Created on the first read and returned on every later one. A fresh CreateInstance is
			// cloned with Instantiate, and the clone is the one kept.
			if (_data == null)
			{
				_data = Instantiate(CreateInstance<RDConstants>());
			}
			return _data;
		}
	}

	public AudioMixer audioMixer;

	public GameObject rewiredManager;
	public GameObject narration;
	public ErrorCanvas errorCanvas;
	public GameObject coffeeShop;
	public GameObject garden;
	public GameObject rooftop;
	public Shader renderTextureShader;
	public GameObject descriptionControlPrefab;
	public GameObject buttonControlPrefab;
	public GameObject inputFieldControlPrefab;
	public GameObject colorControlPrefab;
	public GameObject dropdownControlPrefab;
	public GameObject rowControlPrefab;
	public GameObject checkboxControlPrefab;
	public GameObject toggleGroupControlPrefab;
	public GameObject sliderControlPrefab;
	public GameObject sliderAlphaControlPrefab;
	public GameObject sliderPercentControlPrefab;
	public GameObject positionPickerControlPrefab;
	public GameObject expPositionPickerControlPrefab;
	public GameObject characterPickerControlPrefab;
	public GameObject letterMovementPickerControlPrefab;
	public GameObject handControlPrefab;
	public GameObject soundControlPrefab;
	public GameObject imageControlPrefab;
	public GameObject reorderRoomsControlPrefab;
	public GameObject showRoomsControlPrefab;
	public GameObject setRoomPerspectiveControlPrefab;
	public GameObject flipScreenControlPrefab;
	public GameObject pulsePickerControlPrefab;
	public GameObject bpmCalculatorControlPrefab;
	public GameObject beatModifiersControlPrefab;
	public FontPack latinFontPack;
	public FontPack chineseTradFontPack;
	public StartLocalization[] startLocalizations = new StartLocalization[0];
	public StartLocalization[] start2PLocalizations = new StartLocalization[0];
	/// <summary>
	/// Array fields start empty, so reading them before assignment gives no entries rather than
	/// null.
	/// </summary>
	public Color[] colorPalette = new Color[0];
	public Color player1StripColor;
	public Color player2StripColor;
	public Color[] brushColors = new Color[0];
	public Color[] sleeveColors = new Color[0];
	public Color[] skinColors = new Color[0];
	public Color[] nailColors = new Color[0];
	public Texture2D nbDrawing;
	public Texture2D transDrawing;
	public AnimationCurve curveLinear;
	public AnimationCurve curveInfiniteZoomPulse;
	/// <summary>
	/// Values sharing a prefix such as opening_, intimate_ or svt_ form groups. Each group mixes
	/// distances or scroll amounts, durations and tween eases.
	/// </summary>
	public float noiseMultiplier;
	public float opening_rooftopYDistance;
	public float opening_rooftopYDuration;
	public Ease opening_rooftopYEase;
	public float intimate_skyScrollX;
	public float intimate_cityBackScrollX;
	public float intimate_cityFrontScrollX;
	public float svt_slowDownTo;
	public float svt_slowDownDuration;
	public Ease svt_ease;
}
