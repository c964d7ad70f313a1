using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class EditorPanelsTests
	{
		static string dir, level;
		static scnEditor editor => scnEditor.instance;

		static string Example([CallerFilePath] string here = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "examples", "editor", "panels.rdlevel"));

		// The editor with a copy of examples/editor/panels.rdlevel open, in a fresh folder.
		static void Open()
		{
			dir = Path.Combine(Path.GetTempPath(), "editor-panels-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.CreateDirectory(Path.Combine(dir, "level"));
			Directory.SetCurrentDirectory(dir);
			level = Path.Combine(dir, "level", "panels.rdlevel");
			File.Copy(Example(), level);
			Environment.SetEnvironmentVariable("HOME", dir);
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnEditor");
			EngineWorld.RunFor(0.1f);
			FileDialogAnswers.openPath = level;
			editor.OpenFile();
			EngineWorld.RunFor(0.1f);
		}

		static void Click(GameObject target)
		{
			Input.clickedObject = target;
			Input.Press(KeyCode.Mouse0);
			EngineWorld.Step();
			Input.Release(KeyCode.Mouse0);
			EngineWorld.Step();
		}

		// Clicks the field, types the text and clicks away, as the player's input script does.
		static void Type(InputField field, string text)
		{
			Click(field.gameObject);
			Input.inputString = text;
			EngineWorld.Step();
			Click(editor.inspectorTitle.gameObject);
		}

		static InspectorPanel Select<T>() where T : LevelEvent_Base
		{
			LevelEventControl_Base control = editor.eventControls.Single(c => c.levelEvent is T);
			editor.ShowTabSection(control.tab);
			Click(control.gameObject);
			return control.levelEvent.inspectorPanel;
		}

		static T Control<T>(InspectorPanel panel, string property) where T : PropertyControl => (T)panel.properties.Single(p => p.name == property).control;

		static bool Shown(InspectorPanel panel, string property) => panel.properties.Single(p => p.name == property).gameObject.activeSelf;

		[Fact]
		public void SelectingAnEventShowsItsValuesAndEditsAreSaved()
		{
			Open();
			InspectorPanel panel = Select<LevelEvent_TintRows>();
			var tint = (LevelEvent_TintRows)panel.currentLevelEvent;
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal("editor.TintRows", editor.inspectorTitle.text);
			Assert.Equal("0", Control<PropertyControl_InputField>(panel, "duration").inputField.text);
			Assert.False(Shown(panel, "borderColor"));
			Assert.False(Shown(panel, "tintColor"));

			// The border's toggle shows the border colour; the tint checkbox shows the tint colour.
			Click(Control<PropertyControl_ToggleGroup>(panel, "border").toggleGroup.transform.Find("Outline").gameObject);
			Assert.Equal(BorderType.Outline, tint.border);
			Assert.True(Shown(panel, "borderColor"));
			Type(Control<PropertyControl_Color>(panel, "borderColor").colorPicker.hex, "ff0000");
			Click(Control<PropertyControl_Checkbox>(panel, "tint").checkbox.gameObject);
			Assert.True(tint.tint);
			Assert.True(Shown(panel, "tintColor"));
			Control<PropertyControl_Slider>(panel, "opacity").slider.value = 40f;
			Assert.Equal(40, tint.opacity);

			// Text that is not a number, or a negative duration, is not taken as it is.
			InputField duration = Control<PropertyControl_InputField>(panel, "duration").inputField;
			Type(duration, "abc");
			Assert.Equal(0f, tint.duration);
			Assert.Equal("0", duration.text);
			Type(duration, "-3");
			Assert.Equal(0f, tint.duration);
			Type(duration, "2.5");
			Assert.Equal(2.5f, tint.duration);

			// A sound's volume, and a file browsed for, copied into the level's folder.
			panel = Select<LevelEvent_PlaySound>();
			var sound = Control<PropertyControl_Sound>(panel, "sound");
			Type(sound.volume, "50");
			string beep = Path.Combine(dir, "beep.wav");
			PlayLevelTests.WriteWav(beep, 0.1f);
			FileDialogAnswers.openPath = beep;
			Click(sound.browse.gameObject);
			Assert.True(File.Exists(Path.Combine(dir, "level", "beep.wav")));

			panel = Select<LevelEvent_MoveRoom>();
			Type(Control<PropertyControl_PositionPicker>(panel, "roomPosition").positionPicker.x, "25");

			// A game sound's file typed with its settings closed; an emptied pulse offset keeps its value and the row's length is still saved.
			panel = Select<LevelEvent_SetGameSound>();
			Type(panel.transform.Find("soundField(Clone)/filename").GetComponent<InputField>(), "knock.wav");
			var makeRow = (InspectorPanel_MakeRow)Select<LevelEvent_MakeRow>();
			Type(makeRow.offset, "\b");
			Type(makeRow.length, "5");

			// The break button shows only for a phrase said over several ticks.
			panel = Select<LevelEvent_SayReadyGetSetGo>();
			Assert.True(Shown(panel, "breakButton"));
			Control<PropertyControl_Dropdown>(panel, "phraseToSay").dropdown.value = 9;
			Assert.Equal(OneshotPhraseToSay.JustSayGo, ((LevelEvent_SayReadyGetSetGo)panel.currentLevelEvent).phraseToSay);
			Assert.False(Shown(panel, "breakButton"));

			editor.SaveFile();
			string saved = File.ReadAllText(level);
			Assert.Contains("\"borderColor\": \"ff0000\", \"border\": \"Outline\"", saved);
			Assert.Contains("\"tint\": true, \"opacity\": 40, \"duration\": 2.5,", saved);
			Assert.Contains("\"sound\": {\"filename\": \"beep.wav\", \"volume\": 50}", saved);
			Assert.Contains("\"roomPosition\": [25, 50]", saved);
			Assert.Contains("\"phraseToSay\": \"JustSayGo\"", saved);
			Assert.Contains("\"filename\": \"knock.wav\"", saved);
			Assert.Contains("\"length\": 5", saved);

			// The break button splits the phrase into its words, one a tick; Undo takes that back.
			Control<PropertyControl_Dropdown>(panel, "phraseToSay").dropdown.value = 25;
			Click(Control<PropertyControl_Button>(panel, "breakButton").button.gameObject);
			Assert.Equal(new[] { (1f, OneshotPhraseToSay.JustSayReady), (3f, OneshotPhraseToSay.JustSayGet), (4f, OneshotPhraseToSay.JustSaySet), (5f, OneshotPhraseToSay.JustSayGo) },
				editor.eventControls.Select(c => c.levelEvent).OfType<LevelEvent_SayReadyGetSetGo>().Select(e => (e.beat, e.phraseToSay)).OrderBy(e => e.beat));
			editor.Undo();
			Assert.Equal(OneshotPhraseToSay.SayReadyGetSetGo, editor.eventControls.Select(c => c.levelEvent).OfType<LevelEvent_SayReadyGetSetGo>().Single().phraseToSay);
		}

		[Fact]
		public void ConditionalsAreAddedClonedEditedDeletedAndAttached()
		{
			Open();
			InspectorPanel panel = Select<LevelEvent_PlaySound>();
			LevelEvent_Base sound = panel.currentLevelEvent;
			Conditionals conditionals = editor.conditionalsPanel;
			Click(panel.conditionalsButton.gameObject);
			Assert.False(panel.gameObject.activeSelf);
			ConditionalButton Row(int i) => conditionals.listContainer.GetComponentsInChildren<ConditionalButton>()[i];

			// A click attaches, a second negates, a third detaches.
			Click(Row(0).conditional.gameObject);
			Assert.Equal(new[] { 1 }, sound.conditionals);
			Click(Row(0).conditional.gameObject);
			Assert.Equal(new[] { -2 }, sound.conditionals);
			Assert.True(Row(0).Negated);
			Click(Row(0).conditional.gameObject);
			Assert.Empty(sound.conditionals);

			// A new one is attached and edited at once.
			Click(conditionals.addNewButton.gameObject);
			Assert.Equal(new[] { 2 }, sound.conditionals);
			Type(conditionals.descriptionText, "Hit it");
			conditionals.typeDropdown.value = 1;
			var custom = conditionals.conditionalsInspectors.OfType<ConditionalInspector_Custom>().Single();
			Type(custom.expression, "score > 3");
			Assert.Equal(("Hit it", "score > 3"), (editor.conditionals[1].description, ((Conditional_Custom)editor.conditionals[1]).expression));

			// Clone and delete (with shift held) act on the row under the pointer; deleting one in use asks first, and Cancel keeps it.
			Click(conditionals.singleContainer.transform.Find("backToList").gameObject);
			Row(0).eventTrigger.onPointerEnter(null);
			Click(conditionals.clone.gameObject);
			Assert.Equal(new[] { "Score check", "Score check editor.Conditionals.clone", "Hit it" }, editor.conditionals.Select(c => c.description));
			Assert.Equal(3, editor.conditionals[1].id);
			Input.Press(KeyCode.LeftShift);
			Row(1).eventTrigger.onPointerEnter(null);
			Click(conditionals.delete.gameObject);
			Row(1).eventTrigger.onPointerEnter(null);
			Click(conditionals.delete.gameObject);
			Input.Release(KeyCode.LeftShift);
			Assert.Equal("editor.Conditionals.deleteDialogSingle", editor.dialog.text.text);
			editor.dialog.buttonsContainer.GetChild(0).GetComponent<Button>().onClick.Invoke();
			EngineWorld.RunFor(0.5f);
			Assert.Equal(new[] { 1, 2 }, editor.conditionals.Select(c => c.id));

			// Detach takes every attached one off; back shows the event's panel and the preview lists its conditionals.
			Click(Row(0).conditional.gameObject);
			Click(conditionals.detachFromEventButton.gameObject);
			Assert.Empty(sound.conditionals);
			Click(Row(1).conditional.gameObject);
			Click(conditionals.backButton);
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal(new[] { "Hit it" }, editor.conditionalsPreview.container.GetComponentsInChildren<ConditionalButton>().Select(b => b.conditionalName.text));

			editor.SaveFile();
			string saved = File.ReadAllText(level);
			Assert.Contains("\"customSoundType\": \"CueSound\", \"rooms\": [0], \"conditionals\": [2] }", saved);
			Assert.Contains("{ \"type\": \"Custom\", \"id\": 2, \"tag\": \"2\", \"description\": \"Hit it\", \"expression\": \"score > 3\", }", saved);
		}

		// Every event's panel shows a new event of its type with no error logged; left out are a row, the events of
		// sprites, and those that cannot be made fresh, encoded or shown yet: SetGameSound's sounds, AdvanceText's
		// duration, the narration check of ShowStatusSign and FloatingText, Comment's colours, ShowDialogue's languages.
		[Fact]
		public void EveryEventsPanelShows()
		{
			Open();
			LevelEventType[] leftOut = { LevelEventType.MakeRow, LevelEventType.SetGameSound, LevelEventType.ShowDialogue, LevelEventType.FloatingText, LevelEventType.AdvanceText, LevelEventType.ShowStatusSign, LevelEventType.Comment };
			string log = PlayLevelTests.Log(() =>
			{
				foreach (LevelEventType type in Enum.GetValues<LevelEventType>().Except(leftOut))
				{
					System.Type eventType = System.Type.GetType("RDLevelEditor.LevelEvent_" + type + ", Game");
					var levelEvent = eventType == null ? null : (LevelEvent_Base)Activator.CreateInstance(eventType);
					if (levelEvent == null || levelEvent.defaultTab == Tab.Sprites)
						continue;
					levelEvent.OnCreate();
					LevelEventControl_Base control = editor.CreateEventControl(levelEvent, levelEvent.defaultTab);
					editor.SelectEventControl(control);
					if (!levelEvent.inspectorPanel.gameObject.activeSelf)
						Console.WriteLine(type + ": no panel");
					editor.DeleteEventControl(control, false);
				}
			});
			Assert.DoesNotContain(log.Split('\n'), line => line.Trim() != "" && !line.StartsWith("[Log]"));
		}

		[Fact]
		public void GeneratesACharacterTemplateFromARow()
		{
			Open();
			InspectorPanel row = Select<LevelEvent_MakeRow>();
			var makeRow = (InspectorPanel_MakeRow)row;
			Click(makeRow.character.gameObject);
			Click(makeRow.character.transform.Find("popup/New").gameObject);
			var panel = editor.inspectorPanelManager.Get<InspectorPanel_CharacterTemplateGenerator>();
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal(0, panel.generator.targetRow);

			// A custom one has a size and frame count; an empty size is raised to one.
			Click(panel.character.gameObject);
			Click(panel.character.transform.Find("popup/New").gameObject);
			Assert.Equal(Character.Custom, panel.generator.character);
			Type(panel.ccName, "Robo");
			Type(panel.sizeX, "0");
			Assert.Equal(new Vector2Int(1, 40), panel.generator.resolution);
			Click(panel.generateButton.gameObject);
			EngineWorld.RunFor(0.2f);
			Assert.Equal(new[] { "Robo.json", "Robo.png", "panels.rdlevel" }, Directory.GetFiles(Path.GetDirectoryName(level)).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
			Assert.Contains("\"size\": [1, 40]", File.ReadAllText(Path.Combine(dir, "level", "Robo.json")));
			var sheet = new Texture2D(2, 2);
			sheet.LoadImage(File.ReadAllBytes(Path.Combine(dir, "level", "Robo.png")));
			Assert.Equal((4, 160), (sheet.width, sheet.height));

			// An internal character's files with its speech sound as Ogg Vorbis; the same name asks before overwriting.
			Select<LevelEvent_MakeRow>();
			Click(makeRow.character.gameObject);
			Click(makeRow.character.transform.Find("popup/New").gameObject);
			Click(panel.character.gameObject);
			Click(panel.character.transform.Find("popup/Samurai").gameObject);
			Type(panel.ccName, "Robo");
			Click(panel.generateButton.gameObject);
			EngineWorld.RunFor(0.2f);
			Assert.Equal("editor.dialog.overwriteFiles", editor.dialog.text.text.Substring(0, "editor.dialog.overwriteFiles".Length));
			editor.dialog.buttonsContainer.GetChild(0).GetComponent<Button>().onClick.Invoke();
			EngineWorld.RunFor(0.5f);
			byte[] ogg = File.ReadAllBytes(Path.Combine(dir, "level", "Robo.ogg"));
			Assert.Equal("OggS", System.Text.Encoding.ASCII.GetString(ogg, 0, 4));
			Assert.Equal("vorbis", System.Text.Encoding.ASCII.GetString(ogg, 29, 6));
			Assert.True(makeRow.gameObject.activeSelf);
			Assert.Equal(("Robo", Character.Custom), (editor.rowsData[0].customCharacterName, editor.rowsData[0].character));
		}
	}
}
