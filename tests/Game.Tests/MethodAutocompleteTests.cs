/*
 * Opens the level editor in a fresh folder, adds a custom method call event on the Actions tab,
 * and drives its method field with typed text and keys. It checks the suggestion popup and what
 * Enter inserts. Results returns the button labels while the popup is shown and an empty array
 * while it is hidden.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MethodAutocompleteTests
	{
		static string[] Results(GameObject popup) => popup.activeSelf ? popup.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text).ToArray() : new string[0];

		[Fact]
		public void TypingListsMethodsAndEnterPicksTheSelectedOne()
		{
			string dir = Path.Combine(Path.GetTempPath(), "autocomplete-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			GC.steamBranchName = null;
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnEditor");
			EngineWorld.RunFor(0.1f);
			RDLevelEditor.scnEditor editor = RDLevelEditor.scnEditor.instance;
			editor.SelectEventControl(editor.CreateEventControl(new RDLevelEditor.LevelEvent_CallCustomMethod(), Tab.Actions));
			var panel = editor.inspectorPanelManager.Get<RDLevelEditor.InspectorPanel_CallCustomMethod>();
			var field = panel.GetComponentInChildren<InputField>();
			GameObject popup = panel.methodAutocomplete.gameObject;
			Assert.False(popup.activeSelf);
			// Selecting the field lets typed input reach it.
			field.OnSelect(null);

			Input.inputString = "Fla";
			EngineWorld.Step();
			string[] results = Results(popup);
			Assert.Single(results, r => r.StartsWith("level.MarginFlashFeedback("));
			Assert.Equal("vfx.Flash(int roomIndex, float timeInCrotchets)", results[1]);

			// Each key is held for one frame. The extra step after releasing Return lets the field
			// apply the chosen entry.
			Input.Press(KeyCode.DownArrow);
			EngineWorld.Step();
			Input.Release(KeyCode.DownArrow);
			Input.Press(KeyCode.Return);
			EngineWorld.Step();
			Input.Release(KeyCode.Return);
			EngineWorld.Step();
			// Down moved from the first suggestion to the second. The caret sits before the
			// closing parenthesis, at position 10 of 11 characters.
			Assert.Equal("vfx.Flash()", field.text);
			Assert.Equal(field.text.Length - 1, field.caretPosition);

			// A second dot cannot be parsed: the popup hides instead of keeping an empty list.
			field.text = "vfx.Fla.x";
			EngineWorld.Step();
			Assert.False(popup.activeSelf);
		}
	}
}
