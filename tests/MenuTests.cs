/*
 * Drives the game's menu scenes as a player would, through the shared Host that steps simulated
 * time and frames. Clicks go through Program.Command, and the checks read canvas alphas, texts,
 * PlayerPrefs and the active scene's name. Start gives every test its own temporary
 * persistent-data folder, so saved options, progress and the log from one test are not seen by the
 * next. Several waits are picked to land just before or just after a timed transition. The "Host"
 * collection keeps xUnit from running these tests in parallel with the other tests that share that
 * host.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The menus in the example's scenes: main menu, log, options, world map, stage panel into a
/// battle, the older world map, and their small helpers.
/// </summary>
[Collection("Host")]
public class MenuTests
{
	/// <summary>
	/// A fresh game (empty PlayerPrefs and log) at the scene.
	/// </summary>
	static void Start(string scene)
	{
		Debug.Output = null;
		// A new folder under the temp path on every call; the Guid's "N" format writes it as 32
		// hex digits with no hyphens.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));
		Host.Reset();
		Scenes.RegisterAll();
		SceneManager.LoadScene(scene);
	}

	static T Find<T>(string name) where T : Component
	{
		// Matches on the GameObject's name among the loaded components of type T. First throws if
		// nothing matches, so a missing element fails the test at the lookup.
		return Object.FindObjectsOfType<T>().First(c => c.name == name);
	}

	static string Click(string button)
	{
		// The tests read an empty reply as the click having gone through, and "<name> is not
		// interactable" as a refusal.
		return Program.Command("click", button);
	}

	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	[Fact]
	public void MenuPlaysTheVideoThenShowsTheDisclaimerThenLoadsWithATipAndTapsThroughToTheWorldMap()
	{
		Start("MenuScene");
		// At 8.9 seconds the intro video is still playing and Start refuses. At 9.1 seconds the
		// splash has faded and the disclaimer is up, and Start first takes a click.
		Host.Run(8.9f);
		Assert.True(Camera.main.GetComponent<VideoPlayer>().isPlaying);
		Assert.Equal("Start is not interactable", Click("Start"));
		Host.Run(0.2f);
		Assert.True(Find<CanvasGroup>("SplashScreen").alpha == 0 && Find<CanvasGroup>("Disclaimer").alpha == 1 && Find<CanvasGroup>("Kids").alpha == 1);
		Assert.Equal("", Click("Start"));
		Assert.True(Find<CanvasGroup>("Kids").alpha == 0 && Find<CanvasGroup>("Loading").alpha == 1);
		Assert.StartsWith("Tip: ", Find<TextMeshProUGUI>("Tip").text);
		// The continue prompt refuses taps while loading and accepts them once 5 more seconds have
		// run.
		Assert.Equal("TapAnywhere is not interactable", Click("TapAnywhere"));
		Host.Run(5);
		Assert.Equal("Tap anywhere to continue", Find<TextMeshProUGUI>("TapAnywhere").text);
		Assert.Equal("", Click("TapAnywhere"));
		Assert.Equal("WorldmapExpanded", Scene());
	}

	[Fact]
	public void TheLogButtonShowsTheGameLog()
	{
		Start("MenuScene");
		// Written before the menu is past its intro. Color.green is (0, 1, 0), hence the #00FF00
		// tag, and each entry ends with a newline.
		Utils.WriteLog("Battle won", Color.green);
		Host.Run(9.1f);
		Click("Log");
		Assert.Equal("LogScene", Scene());
		Assert.Equal("<color=#00FF00>Battle won</color>\n", Find<TextMeshProUGUI>("Log").text);
	}

	[Fact]
	public void OptionsAreSavedOnBackAndReadBackNextTime()
	{
		Start("OptionsScene");
		Host.Frame();
		// A first run with no saved options starts with anti-aliasing and sound on and the volume
		// bar at its top, 1.
		Assert.True(Find<Toggle>("AntiAliasing").isOn && Find<Toggle>("Sound").isOn && Find<Scrollbar>("Volume").value == 1);
		Find<Toggle>("AntiAliasing").isOn = false;
		Find<Scrollbar>("Volume").value = 0.4f;
		Click("Back");
		Assert.Equal("MenuScene", Scene());
		// Reloading the scene reads back the options that Back stored; the label's "[ ]" marks
		// anti-aliasing as off.
		SceneManager.LoadScene("OptionsScene");
		Host.Frame();
		Assert.True(!Find<Toggle>("AntiAliasing").isOn && Find<Toggle>("Sound").isOn && Find<Scrollbar>("Volume").value == 0.4f);
		Assert.Equal("[ ] Anti-aliasing", Find<TextMeshProUGUI>("AntiAliasing").text);
	}

	[Fact]
	public void WorldMapShowsTheUnlockedStagesFromTheFirstRunWithTheirStars()
	{
		Start("WorldmapExpanded");
		Host.Run(2.1f);
		Assert.False(WorldmapCamera.Instance.isMoving);
		// On a fresh game only Grassmere is shown at full alpha, and the saved Level is 1.
		Assert.Equal(new[] { 1f, 0, 0 }, new[] { "Grassmere", "Memory Shrine", "Waterfall Passage" }.Select(n => Find<CanvasGroup>(n).alpha));
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));

		// Level 2 unlocks the second stage. Its saved record has Easy on and Waves selected, which
		// light Star1 and Star3. Star2, the star that Hard earns in the win test below, stays off.
		PlayerPrefs.SetInt("Level", 2);
		PlayerPrefs.SetString("Memory Shrine", Utils.SerializeToString(new LevelInfoSave { Easy = WorldMapButtonState.on, Waves = WorldMapButtonState.Selected }));
		SceneManager.LoadScene("WorldmapExpanded");
		Host.Frame();
		Assert.Equal(new[] { 1f, 1, 0 }, new[] { "Grassmere", "Memory Shrine", "Waterfall Passage" }.Select(n => Find<CanvasGroup>(n).alpha));
		OnMapUIElementScript shrine = Find<OnMapUIElementScript>("Memory Shrine");
		Assert.True(shrine.Star1.enabled && !shrine.Star2.enabled && shrine.Star3.enabled);
	}

	[Fact]
	public void StagePanelShowsTheStageAndPlayCarriesTheChosenLineUpIntoItsBattle()
	{
		Start("WorldmapExpanded");
		Host.Frame();
		Click("Memory Shrine");
		// Right after the click the panel's texts are still empty; they are filled once 2.1
		// seconds have run.
		Assert.Equal("", Find<TextMeshProUGUI>("StageName").text);
		Host.Run(2.1f);
		// Index 1 of the stage list is the second stage, shown as "02".
		LvlClass stage = Utils.Deserialize<System.Collections.Generic.List<LvlClass>>("LevelsList")[1];
		Assert.Equal(new[] { "02", stage.Name, stage.Description }, new[] { "StageNumber", "StageName", "StageDescription" }.Select(n => Find<TextMeshProUGUI>(n).text));
		LevelInfoContainer hard = Find<OnMapUIElementScript>("Memory Shrine").Hard;
		Click("Hard");
		Click("Close");
		// Reopening the panel after Close brings it back on Easy, with only Easy's marker lit.
		Click("Memory Shrine");
		Host.Run(2.1f);
		Assert.True(StageExplainerScript.Instance.Difficulty == WorldMapDifficultyState.Easy && Find<WorldMapButtonScript>("Easy").Selected.enabled && !Find<WorldMapButtonScript>("Hard").Selected.enabled);
		Click("Hard");
		Click("Play");
		Assert.True(Host.RunUntil(() => Scene() == "Memory Shrine", 5.1f));
		MatrixManagerScript board = Object.FindObjectOfType<MatrixManagerScript>();
		// == on List compares references, so this checks that the board holds the very lists of
		// the Hard container.
		Assert.True(board.Level == 2 && board.CharactersOnField == hard.CharactersOnField && board.S4GEsOnField == hard.S4GEsOnField);
		Host.Frame();
		// Both sides become sorted strings, so the order of units in either list does not matter.
		Assert.Equal(hard.CharactersOnField.Select(u => u.HexPos.ToString()).OrderBy(p => p), GameManagerScript.CurrentGameManager.ListOfCharacters.Select(c => c.CurrentPosOnTheMatrix.ToString()).OrderBy(p => p));
		Assert.Equal("Memory Shrine", Camera.main.GetComponent<PostProcessingBehaviour>().profile.name);
	}

	[Fact]
	public void AWinFromTheMapEarnsTheStarOfTheDifficultyPlayedAndKeepsTheOthers()
	{
		Start("WorldmapExpanded");
		// Each pass plays Grassmere from the map on one difficulty and wins by killing every
		// enemy. After Easy only Star1 is lit. After Hard, Star2 is lit too and Star1 is kept.
		// Star3 stays off.
		foreach (string difficulty in new[] { "Easy", "Hard" })
		{
			Host.Run(2.1f);
			Click("Grassmere");
			Host.Run(2.1f);
			Click(difficulty);
			Click("Play");
			Assert.True(Host.RunUntil(() => Scene() == "Grassmere" && GameManagerScript.CurrentGameManager.IsGameStarted, 13));
			GameManagerScript.CurrentGameManager.ListOfCharacters.Where(c => c.PlayerType == Players.enemy).ToList().ForEach(c => c.characterStats.DefendMagicDamage(1000));
			Assert.True(Host.RunUntil(() => GameManagerScript.CurrentGameManager.FeedbackPanel.activeSelf, 5));
			Click("MainMenu");
			Host.Frame();
			OnMapUIElementScript grassmere = Find<OnMapUIElementScript>("Grassmere");
			Assert.Equal(new[] { true, difficulty == "Hard", false }, new[] { grassmere.Star1, grassmere.Star2, grassmere.Star3 }.Select(s => s.enabled));
		}
	}

	[Fact]
	public void OlderWorldMapLoadsTheTappedStageBehindATipAndItsLogMarkerOpensTheLog()
	{
		SecondMenuManagerScript.TouchEnable = false;
		Start("SecondMenu");
		Host.Frame();
		// A tap on the ground is accepted but loads nothing: a second later the map is still the
		// active scene.
		Assert.Equal("", Program.Command("tap", "Ground"));
		Host.Run(1);
		Assert.Equal("SecondMenu", Scene());
		// A finger held on a stage for a few frames, then lifted: one load, so the next one is not blocked.
		Vector2 stage = Camera.main.WorldToScreenPoint(Find<Collider>("Waterfall Passage").bounds.center);
		// One touch per frame, all at the stage's screen point: Began, two Stationary, then Ended.
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Stationary, TouchPhase.Ended })
		{
			Input.SetTouches(new[] { new Touch { position = stage, phase = phase } });
			Host.Frame();
		}
		Assert.StartsWith("Tip: ", Find<TextMeshProUGUI>("Tip").text);
		Assert.True(Host.RunUntil(() => Scene() == "Waterfall Passage", 1));
		SceneManager.LoadScene("SecondMenu");
		Host.Frame();
		Program.Command("tap", "Log");
		Assert.Equal("LogScene", Scene());
	}

	[Fact]
	public void MenuAndMapHelpersTurnSnapAndDim()
	{
		Start("MenuScene");
		Host.Run(1);
		// After a second the clouds have turned away from identity, and the sparkles sit on the
		// Start button.
		Assert.NotEqual(Quaternion.identity, Find<Transform>("Clouds").rotation);
		Assert.Equal(Find<Button>("Start").transform.position, Find<ParticleSystem>("Sparkles").transform.position);
		SceneManager.LoadScene("WorldmapExpanded");
		Host.Run(1);
		Assert.NotEqual(Quaternion.identity, Find<KeyRotation>("Key").transform.rotation);
		// Dimming the current light sets its Animator's "Dim" bool at once.
		LightBehaviourScript.currentLight.DimLight();
		Assert.True(LightBehaviourScript.currentLight.GetComponent<Animator>().GetBool("Dim"));
	}
}
