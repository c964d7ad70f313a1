/*
 * Loads built-in levels, or a level file written on the fly, into a fresh temporary working folder
 * and plays them to a chosen song time, then checks the console log and the scene state. Play
 * resets the shared statics, sends console output into the static `output` writer, builds the
 * scene and calls RunTo. Tests may call RunTo again to continue the same playthrough, and `output`
 * keeps collecting the log of the whole run. xUnit calls Dispose after each test, which restores
 * the console, two-player mode and level speed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The built-in levels of src/Resources/InternalLevels with small scripts; their bars are 1 s long (240 BPM, 4 crotchets).
	public class SmallLevelsTests : IDisposable
	{
		/// <summary>
		/// Captured once when the type loads, so Dispose can put back the original writer however
		/// many times Play has replaced it.
		/// </summary>
		static readonly TextWriter console = Console.Out;
		/// <summary>
		/// Holds the log of the latest Play; later RunTo calls keep writing into it, so tests read
		/// output.ToString() for everything logged so far.
		/// </summary>
		static StringWriter output;

		public void Dispose()
		{
			Console.SetOut(console);
			GC.twoPlayerMode = false;
			scnGame.levelSpeed = 1f;
		}

		// Loads the level (a name or a file path) as scnBase.GoToLevel takes it and plays it to the given time of its song; gives the log.
		static string Play(string name, double songTime)
		{
			// Disposing a throwaway instance resets the statics before loading, so a two-player
			// mode or level speed left by an earlier test does not leak in.
			new SmallLevelsTests().Dispose();
			// A new folder per call leaves UserData empty, so Persistence.Load starts from default
			// settings.
			string dir = Path.Combine(Path.GetTempPath(), "small-levels-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			output = new StringWriter();
			Console.SetOut(output);
			Persistence.Load();
			EngineWorld.Reset();
			// For each built game object, this invokes the public static Player.SceneSetup method
			// named like the object, if one exists; objects with no such method are left
			// untouched.
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			scnBase.GoToLevel(name, false);
			// Runs after GoToLevel, so scnGame starts up with the level chosen above.
			EngineWorld.RunStartupMethods("scnGame");
			RunTo(songTime);
			return output.ToString();
		}

		static void RunTo(double songTime)
		{
			// Steps until scnGame exists, has started and its conductor's visual position reaches
			// songTime. The 3600-step cap ends the loop if a level never starts, and the test's
			// asserts then fail. A second call, such as RunTo(1.5) after Play(name, 0.5),
			// continues from where the song already is.
			for (int i = 0; i < 3600 && (scnGame.instance == null || !scnGame.instance.started || scnGame.instance.conductor.visualPos < songTime); i++)
			{
				EngineWorld.Step();
			}
		}

		/// <summary>
		/// Keeps the lines that begin with "[Log] " plus the prefix, cuts the 6-character tag and
		/// trims; "[Log] Row 0 bar 2 ...\r" becomes "Row 0 bar 2 ...".
		/// </summary>
		static string[] Lines(string log, string prefix) => log.Split('\n').Where(l => l.StartsWith("[Log] " + prefix)).Select(l => l.Substring(6).Trim()).ToArray();

		[Fact]
		public void MyLevelRunsItsEmptyScriptOverItsDataToTheRankScreen()
		{
			string log = Play("MyLevel", 9.0);
			Assert.IsType<Level_MyLevel>(scnGame.instance.currentLevel);
			Assert.Contains("Row 0 bar 2 beat 1: Miss, not pressed (+0.400 s from 5.500 s)", Lines(log, "Row 0"));
			Assert.True(scnGame.instance.rankscreen.gameObject.activeSelf);
		}

		[Theory]
		[InlineData("MyLevel", typeof(Level_MyLevel))]
		[InlineData("NoSuchLevel", typeof(LevelBase))]
		public void ALevelFilesCustomClassPicksItsScriptOrFallsBackToTheBase(string customClass, Type type)
		{
			string path = Path.Combine(Path.GetTempPath(), "small-level-" + Guid.NewGuid().ToString("N") + ".rdlevel");
			// Only settings are given, with empty rows and events, so customClass alone picks the
			// script; an unknown name falls back to LevelBase.
			File.WriteAllText(path, "{ \"settings\": { \"version\": 65, \"customClass\": \"" + customClass + "\", \"rankLowerBounds\": [0, 20, 15, 10, 5, 0] }, \"rows\": [], \"events\": [] }");
			Play(path, 0.5);
			Assert.Equal(type, scnGame.instance.currentLevel.GetType());
		}

		[Fact]
		public void PlaygroundSetsTwoHundredBpmPlaysItsSongAndLayersThreeMatrixBackgroundsOnBarOne()
		{
			string log = Play("Playground", 3.8);
			var level = (Level_Playground)scnGame.instance.currentLevel;
			Assert.Equal("Song sndOrientalTechno (0 s) from 0 s", Lines(log, "Song ").Single());
			Assert.Equal("Bar 2 at 2.4 s: 200 BPM, 8 crotchets", Lines(log, "Bar 2").Single());
			Assert.Equal("Heart of row 0 explodes at 3.700 s: 1 miss(es), volume 0.6", Lines(log, "Heart ").Single());
			// arrMatrix is a private field and is read by reflection.
			var backgrounds = (Background[])typeof(Level_Playground).GetField("arrMatrix", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(level);
			Assert.Equal(new[] { ("Matrix/0", 0.75f, 5), ("Matrix/1", 1.5f, 6), ("Matrix/2", 2.25f, 7) },
				backgrounds.Take(3).Select(b => (b.name, b.transform.localScale.x, b.GetComponent<Renderer>().sortingOrder)));
			Assert.Equal("Bar: 2", RDClass.Vfx.debugText);
		}

		[Fact]
		public void RollerdiscoLoadsTwoNightTrainsTheFirstRoomsOnlyASkyAndFlipsEachTrainByRoom()
		{
			Play("Rollerdisco", 3.5);
			var level = (Level_Rollerdisco)scnGame.instance.currentLevel;
			// Reads a private RDTrain field of the level by its name.
			RDTrain Train(string name) => (RDTrain)typeof(Level_Rollerdisco).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(level);
			RDTrain train = Train("train"), train2 = Train("train2");
			Assert.Equal((new Vector3(3000f, 130f), new Vector3(0f, 130f)), (train.transform.localPosition, train2.transform.localPosition));
			Assert.Equal((-30f, -30f), (level.room0.rowContainer.localPosition.y, level.room1.rowContainer.localPosition.y));
			Assert.Equal((false, false), (train.isDay, train2.isDay));
			Assert.Equal((true, true, true), (train.tracks.gameObject.activeSelf, train.wheels.GetChild(0).gameObject.activeSelf, train.nightContainer.transform.GetChild(1).gameObject.activeSelf));
			Assert.Equal((false, false, false), (train2.tracks.gameObject.activeSelf, train2.wheels.GetChild(0).gameObject.activeSelf, train2.nightContainer.transform.GetChild(1).gameObject.activeSelf));
			Assert.True(train2.nightSky.gameObject.activeSelf);
			Assert.Equal((false, true), (train.xReversed, train2.xReversed));
		}

		[Fact]
		public void SongOfTheSeaOpensTheShopDoorMovesNicoleBackAndPlaysTheNoteOfTheSixteenthFromBarNineWithPlayerTwoSevenStepsLower()
		{
			Play("SongOfTheSea", 0.5);
			GameObject door = scnGame.instance.rooms[0].coffeeShop.GetComponent<RDCoffeeShop>().doorOpened;
			Assert.True(door.activeSelf);
			tk2dSprite nicole = scnGame.instance.rows[0].ent.character.sprite;
			// The starting sorting order is kept so the test can check that Nicole returns to it
			// at 10.5 s.
			int order = nicole.SortingOrder;
			RunTo(1.5);
			Assert.Equal((6, "Background"), (nicole.SortingOrder, nicole.GetComponent<MeshRenderer>().sortingLayerName));
			RunTo(10.5);
			Assert.Equal((order, "Default"), (nicole.SortingOrder, nicole.GetComponent<MeshRenderer>().sortingLayerName));
			Assert.False(door.activeSelf);
			// Each projected line takes the text between the 7-character "Audio: " and " at ",
			// plus the line's last word; "Audio: 73 ... at ... PlayerOneHandPops" gives "73
			// PlayerOneHandPops".
			Assert.Equal(new[] { "73 PlayerOneHandPops", "62 PlayerTwoHandPops", "72 PlayerOneHandPops", "65 PlayerTwoHandPops" },
				Lines(output.ToString(), "Audio: ").Where(l => l.Contains("HandPops")).Select(l => l.Substring(7, l.IndexOf(" at ") - 7) + " " + l.Substring(l.LastIndexOf(' ') + 1)));
		}

		[Fact]
		public void SparkLineMarksItsCutsceneBarsAndReturnsTheSecondRoomsBalloonsToTheStutterPointUntilResumed()
		{
			Play("SparkLine", 1.5);
			Assert.Equal(new[] { (0, 48) }, scnGame.instance.currentLevel.cutsceneBarsDesc);
			Transform balloons = scnGame.instance.rooms[1].sparklineBalloons.transform;
			Assert.Equal(3000f, balloons.position.x);
			float stutterY = balloons.GetChild(0).localPosition.y;
			RunTo(2.5);
			// The balloons must still be within 1 unit of the position they had at 1.5 s.
			Assert.Equal(stutterY, balloons.GetChild(0).localPosition.y, 1f);
			RunTo(2.9);
			Assert.Equal(stutterY, balloons.GetChild(0).localPosition.y, 1f);
			RunTo(3.5);
			// Once resumed, the balloons must have risen more than 15 units.
			Assert.True(balloons.GetChild(0).localPosition.y > stutterY + 15f);
		}

		[Fact]
		public void StevensonsTangoMovesThePhysioWardByBeatsWithItsEaseAndSwitchesOnlyTheForegroundsRenderer()
		{
			Play("StevensonsTango", 2.5);
			Transform ward = scnGame.instance.rooms[0].athleteWard.transform;
			GameObject foreground = ward.GetComponent<RDAthleteWard>().physioFg;
			Assert.Equal((-200f, true, false), (ward.localPosition.x, foreground.activeSelf, foreground.GetComponent<MeshRenderer>().enabled));
			RunTo(3.25);
			// Partway through the eased move, the ward must be within 15 units of -50.
			Assert.Equal(-50f, ward.localPosition.x, 15f);
			RunTo(3.6);
			Assert.True(foreground.GetComponent<MeshRenderer>().enabled);
		}

		[Theory]
		[InlineData("Steinway")]
		[InlineData("SteinwayH")]
		public void SteinwayLevelsSetTheBirdsAndMrsStevensonsVolumeAndPan(string name)
		{
			string log = Play(name, 5.5);
			Assert.Equal(new[] { "Row0 0.9 0", "Row1 0 0.25", "Row4 0 -0.5", "Row3 0.9 0.75", "Row4 1 -0.5" },
				Lines(log, "Audio: Shaker").Select(l => l.Split(", ")).Select(p => p[4].Substring(16) + " " + p[1].Substring(7) + " " + p[3].Substring(4)).Distinct());
		}

		[Fact]
		public void SteinwayInTwoPlayerModePansPlayerOnesRowsToPlayerOnesSide()
		{
			Play("Steinway", 0);
			// Set after the load but before the Shaker events play; Dispose clears it again.
			GC.twoPlayerMode = true;
			RunTo(5.5);
			Assert.Equal(new[] { "pan 0.9" }, Lines(output.ToString(), "Audio: Shaker").Select(l => l.Split(", ")[3]).Distinct());
		}

		[Fact]
		public void SteinwayGivesIanAndTheCpuTheLeftHandsOnBarTwoAndTogglesIanByRoom()
		{
			Play("Steinway", 2.5);
			foreach (scrHandController hands in new[] { scnGame.instance.handController0, scnGame.instance.handController1 })
			{
				Assert.Equal((RDPlayer.CPU, "Ian hand"), (hands.leftArm.player, ((SpriteRenderer)hands.leftArm.hand.shaderRenderer).sprite.name));
				Assert.Equal((true, false, false, true, false), (hands.leftArm.cpuCanUse, hands.rightArm.cpuCanUse, hands.leftArm.playerCanUse, hands.rightArm.playerCanUse, hands.rightArmIsCPU));
			}
			RunTo(5.5);
			Assert.Equal((HandAction.Hide, HandAction.Return), (scnGame.instance.handController0.leftArm.currentAction, scnGame.instance.handController0.rightArm.currentAction));
			Assert.Equal((HandAction.Return, HandAction.Return), (scnGame.instance.handController1.leftArm.currentAction, scnGame.instance.handController1.rightArm.currentAction));
		}
	}
}
