using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using SFB;

namespace RDLevelEditor {
	public partial class scnEditor
	{
		public static scnEditor instance;
		public static scnGame gameInstance;

		public bool debug;
		public EditorDialog dialog;
		public InspectorPanelManager inspectorPanelManager;
		public InspectorPanelManager ipm => inspectorPanelManager;
		public RDPublishPopup publishPopup;
		public SelectLevelEventPanel actionEventPanel;
		public Conditionals conditionalsPanel;
		public SoundSettingsPopup soundSettingsPopup;
		public Text inspectorTitle;
		public GameObject popupBackground;
		public Timeline timeline;
		public TabSection[] tabSections;
		public TabSection_Rows tabSection_rows => (TabSection_Rows)tabSections[(int)Tab.Rows];
		public RectTransform tabPanels;
		public CanvasGroup tabPanelsCanvasGroup;
		public Image tabPanelsBackground;
		public GameObject windowTabButton;
		public GameObject hamburgerAsterisk;
		public GameObject playPauseButton;
		public Sprite playSprite;
		public Sprite pauseSprite;
		public GameObject gameStatus;

		public Tab currentTab;
		public bool tabPanelsHidden;
		public bool filterMode;
		public bool scrubbing;
		public bool xmasSeason;
		public int startBar;
		public int selectedRowIndex;
		public int lastUsedRow;
		public string lastUsedSprite;
		public int denominator = 4;
		public TabSection currentTabSection => tabSections[(int)currentTab];
		public Vector2 mousePosition => Input.mousePosition;

		public RDLevelSettings levelSettings = new RDLevelSettings(65);
		public List<LevelEvent_MakeRow> rowsData = new List<LevelEvent_MakeRow>();
		public List<LevelEvent_MakeSprite> spritesData = new List<LevelEvent_MakeSprite>();
		public List<Conditional> conditionals = new List<Conditional>();
		public string[] colorPalette = new string[21];
		public Dictionary<string, CustomAnimationData> customCharacterData = new Dictionary<string, CustomAnimationData>();

		public List<LevelEventControl_Base> eventControls = new List<LevelEventControl_Base>();
		public List<LevelEventControl_Base> eventControls_sounds = new List<LevelEventControl_Base>();
		public List<List<LevelEventControl_Base>> eventControls_rows = new List<List<LevelEventControl_Base>>();
		public List<LevelEventControl_Base> eventControls_actions = new List<LevelEventControl_Base>();
		public List<LevelEventControl_Base> eventControls_rooms = new List<LevelEventControl_Base>();
		public List<LevelEventControl_Base> eventControls_windows = new List<LevelEventControl_Base>();
		public List<List<LevelEventControl_Base>> eventControls_sprites = new List<List<LevelEventControl_Base>>();
		public LevelEventControl_Base selectedControl;
		public List<LevelEventControl_Base> selectedControls = new List<LevelEventControl_Base>();

		public string openedFilePath;
		private string _lastSavedData;
		public bool theresChangesToSave;
		public bool didNotSaveCustomLevelOnce;
		public bool changingFile;
		public int changingState;
		public bool skipPreviewReloadUpdate;
		public float timeSinceLastBackup;

		public scnGame game => gameInstance;
		public bool isPlaying => game != null && game.playing;

		public void LevelEditorPlaySound(string name, string group, float volume = 1f, float pitch = 1f, float pan = 0f)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateUnsavedIndicator(bool changes)
		{
			throw new NotImplementedException("gap");
		}

		void DecodeData(string data)
		{
			throw new NotImplementedException("gap");
		}

		void CheckIfEditorIsOlderVersion()
		{
			throw new NotImplementedException("gap");
		}

		public void ClearHoveredEventControl()
		{
			throw new NotImplementedException("gap");
		}

		public void ClearStateCache()
		{
			throw new NotImplementedException("gap");
		}

		public void AddNewRow(LevelEvent_MakeRow row)
		{
			throw new NotImplementedException("gap");
		}

		public int RowOrderInItsRoom(LevelEvent_MakeRow row)
		{
			throw new NotImplementedException("gap");
		}

		public void DeleteEventControl(LevelEventControl_Base control, bool saveState = true, bool selectNext = true)
		{
			throw new NotImplementedException("gap");
		}

		public List<LevelEvent_MakeSprite> currentPageSpritesData
		{
			get { throw new NotImplementedException("gap"); }
		}

		public bool MoveRowVertically(LevelEvent_MakeRow row, VerticalDirection direction)
		{
			throw new NotImplementedException("gap");
		}

		public void AddEventControlToSelection(LevelEventControl_Base control)
		{
			throw new NotImplementedException("gap");
		}

		public void DeselectAllEventControls()
		{
			throw new NotImplementedException("gap");
		}

		public void SaveState()
		{
			throw new NotImplementedException("gap");
		}

		public void ScrubToBar(int bar, bool playSound)
		{
			throw new NotImplementedException("gap");
		}

		public void DeleteEventControlsFromList(List<LevelEventControl_Base> controls)
		{
			throw new NotImplementedException("gap");
		}

		public void SelectEventControl(LevelEventControl_Base control, bool playSound = true)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateTimelineAccordingToLevelEventType(LevelEventType levelEventType)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateUI_AllTabSections()
		{
			throw new NotImplementedException("gap");
		}

		public void HideMenuDropdown()
		{
			throw new NotImplementedException("gap");
		}

		string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			throw new NotImplementedException("gap");
		}

		string SaveFilePanel(string title, string directory, string defaultName, string extension)
		{
			throw new NotImplementedException("gap");
		}

		IEnumerator OpenLevelPackage(string path)
		{
			throw new NotImplementedException("gap");
		}

		void ReloadGameScene(bool keepPosition, bool loadingLevel)
		{
			throw new NotImplementedException("gap");
		}

		void UnloadGameScene(bool keepPosition)
		{
			throw new NotImplementedException("gap");
		}

		public void DoSceneChange(Action action)
		{
			throw new NotImplementedException("gap");
		}

		public void ShowOttoHeart()
		{
			throw new NotImplementedException("gap");
		}

		void printe(string message)
		{
			Debug.Log(message);
		}
	}
}
