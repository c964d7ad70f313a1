/*
 * Editor panel that mirrors a CharacterTemplateGenerator's settings in input fields. Every field
 * edit calls Save, which parses the fields into the generator, validates them and then UpdateUI
 * writes the cleaned values back; blockSave stops that write-back from calling Save again. The
 * Generate button runs the generator as a coroutine into the level folder, or into a
 * custom-characters folder named after the character. On success it opens the Make Row panel and
 * loads the new JSON into the target row.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using RDLevelEditor;

public class InspectorPanel_CharacterTemplateGenerator : InspectorPanel
{
	public CharacterTemplateGenerator generator;
	public CharacterPicker character;
	public InputField sizeX;
	public InputField sizeY;
	public InputField frameCount;
	public InputField ccName;
	public Button generateButton;

	private Coroutine generatorCo;
	private bool blockSave;

	private void Awake()
	{
		base.Awake();
		generator = new CharacterTemplateGenerator();
		character.onEndEdit += (Character a, string b, string c) => { Save(); };
		
		sizeX.onEndEdit.AddListener((string a) => { Save(); });
		sizeY.onEndEdit.AddListener((string a) => { Save(); });
		frameCount.onEndEdit.AddListener((string a) => { Save(); });
		ccName.onEndEdit.AddListener((string a) => { Save(); });
		generateButton.onClick.AddListener(DoGenerate);
		
		// Choosing New is turned into Custom, and the panel refreshes so the size and frame fields
		// appear.
		character.onEndEdit += (Character character, string expression, string customCharName) =>
		{
			if (character == Character.New)
				this.character.SetCharacter(Character.Custom);
			Save();
			UpdateUI();
		};
		this.character.availableCharacters = RDEditorConstants.AvailableCharacters;
	}

	private void DoGenerate()
	{
		// A new click stops any earlier run before starting again.
		if (generatorCo != null)
			StopCoroutine(generatorCo);
		
		Save();
		
		generateButton.GetComponentInChildren<Text>();
		string path = RDEditorUtils.GetCurrentLevelFolderPath();
		// Without a current level folder, output goes into a per-name folder under the custom
		// characters path.
		if (path.IsNullOrEmpty())
		{
			path = Path.Combine(LevelValidation.CustomCharactersPath, generator.name);
			// (re)create directory if one doesn't already exist
			if (!RDDirectory.Exists(path))
				RDDirectory.CreateDirectory(path);
		}
		
		generatorCo = StartCoroutine(generator.Generate(path, success =>
		{
			if (!success)
			{
				UpdateUI();
				return;
			}
			scnEditor editor = scnEditor.instance;
			var window = editor.inspectorPanelManager.Get<InspectorPanel_MakeRow>();
			ShowPanel(window.transform, RDString.Get("editor.MakeRow"), Tab.Rows);
			
			editor.selectedRowIndex = generator.targetRow;
			editor.lastUsedRow = generator.targetRow;
			// targetRow starts at -1, so the row is filled only once it has been set to an
			// existing row index.
			if (generator.targetRow >= 0 && generator.targetRow < editor.rowsData.Count)
			{
				window.currentLevelEvent = editor.rowsData[generator.targetRow];
				window.UpdateUI(window.currentLevelEvent);
				((TabSection_Rows) editor.tabSections[1]).UpdateUI();
				
				window.LoadCustomCharacterFromPath(Path.Combine(path, generator.name + ".json"), false, false);
			}
		}));
		UpdateUI();
	}

	private void OnEnable()
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		// Setting the fields below fires their end-edit events; this flag stops those from saving
		// back.
		blockSave = true;
		
		Text generateButtonText = generateButton.GetComponentInChildren<Text>();
		generateButton.interactable = !generator.running;
		generateButtonText.text = generator.running
			? RDString.Get("editor.CharacterTemplateGenerator.generating")
			: RDString.Get("editor.CharacterTemplateGenerator.generate");
		
		character.SetCharacter(generator.character);
		ccName.text = generator.name;
		sizeX.text = generator.resolution.x.ToString();
		sizeY.text = generator.resolution.y.ToString();
		frameCount.text = generator.frameCount.ToString();
		// only allow setting size if one has been chosen (aka not on New or Random)
		bool chosenACharacter = generator.character == Character.Custom;
		frameCount.transform.parent.gameObject.SetActive(chosenACharacter);
		sizeX.transform.parent.parent.gameObject.SetActive(chosenACharacter);
		
		blockSave = false;
	}

	private void Save()
	{
		if (blockSave) return;
		generator.character = character.character;
		generator.name = ccName.text;
		// Empty or non-numeric text keeps the previous value.
		int x, y, frames;
		generator.resolution = new Vector2Int(int.TryParse(sizeX.text, out x) ? x : generator.resolution.x, int.TryParse(sizeY.text, out y) ? y : generator.resolution.y);
		generator.frameCount = int.TryParse(frameCount.text, out frames) ? frames : generator.frameCount;
		generator.ValidateValues();
		UpdateUI();
	}
}
