/*
 * Plays each tutorial scene as a player would, through the host's command interface. Start resets
 * the host, seeds the random generator, loads a scene and maps each step number to its text from
 * the tutorial's data file. Click, Tap and Next drive the scene, and small readers (Shown, Active,
 * Marked, Queue, Unit) turn the live scene into strings or objects to assert on. The gm field is
 * set by Start, so Queue and Unit only work after it. Tests share one xUnit collection, so they
 * never run in parallel with others in it, which matters because Host state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The three tutorials played as a player plays them, with the example's commands in the example's
/// scenes: each from its first step to its last, with its texts.
/// </summary>
[Collection("Host")]
public class TutorialTests
{
	GameManagerScript gm;

	/// <summary>
	/// Loads the scene and gives each step's text (by step number) as the tutorial's data file has it.
	/// </summary>
	Dictionary<int, string> Start<T>(string scene, string file, Func<T, int> step, Func<T, string> text)
	{
		Debug.Output = null;
		// Each call gets its own directory named by a new GUID, so data one test saves is never
		// read by another.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tutorial-tests-" + Guid.NewGuid().ToString("N"));
		Host.Reset();
		// A fixed seed makes any random choice in the scene repeat from run to run.
		UnityEngine.Random.InitState(5);
		Scenes.RegisterAll();
		SceneManager.LoadScene(scene);
		gm = GameManagerScript.CurrentGameManager;
		// ToDictionary throws if the data file lists the same step number twice.
		return Utils.Deserialize<List<T>>(file).ToDictionary(step, text);
	}

	static void Click(string button)
	{
		// An empty reply means the command was accepted; otherwise the reply is an error message,
		// as with "Move is not interactable". Host.Run(0.6f) follows each click before the caller
		// checks the result.
		Assert.Equal("", Program.Command("click", button));
		Host.Run(0.6f);
	}

	static void Tap(string cell)
	{
		// Unlike Click, a tap runs no host time, so callers either run the host themselves or
		// follow it with a click.
		Assert.Equal("", Program.Command("tap", cell));
	}

	/// <summary>
	/// Presses Next for each step from first to last, each showing its text.
	/// </summary>
	static void Next(Dictionary<int, string> texts, int first, int last)
	{
		// Both bounds are inclusive, so first equal to last presses Next exactly once.
		for (int step = first; step <= last; step++)
		{
			Click("Next");
			Assert.Equal(texts[step], Shown());
		}
	}

	static string Shown()
	{
		// Reads the text of the first TutorialBase found; with none in the scene this throws.
		return Object.FindObjectOfType<TutorialBase>().TutorialImageText.text;
	}

	static bool Active(string button)
	{
		// Matches by GameObject name and counts a button only while it is active in the hierarchy.
		return Object.FindObjectsOfType<Button>().Any(b => b.name == button && b.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// The cells highlighted for a move (WalkOn) or as targets (AttackCharOnMe).
	/// </summary>
	static string Marked(bool walk)
	{
		// Each cell becomes "x,y", joined by spaces in FindObjectsOfType order; no marked cell
		// gives an empty string.
		return string.Join(" ", Object.FindObjectsOfType<SingleFloorScript>().Where(t => walk ? t.WalkOn : t.AttackCharOnMe).Select(t => t.HexagonPos.x + "," + t.HexagonPos.y));
	}

	string Queue()
	{
		// Skips inactive queue elements. Each entry is the first letter of the type name plus "1"
		// for p1 or "e" otherwise; a p1 Soldier gives "S1" and an enemy Healer gives "He".
		return string.Join(" ", QueueListScript.CurrentQueueListManager.ListOfQueueElements.Where(e => e.gameObject.activeSelf)
			.Select(e => e.Character.characterType.ToString()[0] + (e.Character.PlayerType == Players.p1 ? "1" : "e")));
	}

	CharacterBase Unit(CharacterType type, CharacterBreed breed)
	{
		// First throws if no unit of that type and breed exists.
		return gm.ListOfCharacters.First(c => c.characterType == type && c.Breed == breed);
	}

	[Fact]
	public void Tutorial1StepsThroughItsScreensShowsEachClassAndItsNextTutorialButtonLoadsTutorial2()
	{
		var texts = Start<Tutorial1Text>("Tutorial_01", "Tutorial_01", r => (int)r.TutorialEnumerator, r => r.TutorialEnumeratorText);
		Tutorial1 t = Object.FindObjectOfType<Tutorial1>();
		Host.Run(1.2f);
		Assert.Equal(texts[(int)Tutorial1Type.T101], Shown());
		Next(texts, (int)Tutorial1Type.T102, (int)Tutorial1Type.T105);

		// The class pages, each with its text, the class's portrait and its arrow (children: Soldier, Healer, Mystic, Trickster) enlarged.
		CharacterType[] classes = { CharacterType.Soldier, CharacterType.Trickster, CharacterType.Healer, CharacterType.Mystic };
		// The arrows are children in Soldier, Healer, Mystic, Trickster order, while the pages go
		// Soldier, Trickster, Healer, Mystic, so Trickster (i = 1) maps to child 3.
		int[] arrows = { 0, 3, 1, 2 };
		for (int i = 0; i < 4; i++)
		{
			Click(classes[i].ToString());
			Assert.Equal(texts[(int)Tutorial1Type.T106 + i], Shown());
			Assert.Same(Unit(classes[i], CharacterBreed.Vessel).CharImage, t.CharacterImage.sprite);
			// Single also proves that only one arrow is enlarged to 1.2 at a time.
			Assert.Equal(arrows[i], Enumerable.Range(0, 4).Single(n => t.ArrowContainer.GetChild(n).localScale.x == 1.2f));
		}
		Click("ExitVessels");
		Assert.Equal(texts[(int)Tutorial1Type.T105], Shown());
		// One press from T105 lands on T110, the next step in the data, and Previous must then
		// return to T105.
		Next(texts, (int)Tutorial1Type.T110, (int)Tutorial1Type.T110);
		Click("Previous");
		Assert.Equal(texts[(int)Tutorial1Type.T105], Shown());
		Next(texts, (int)Tutorial1Type.T110, (int)Tutorial1Type.T123);
		// On the last step Next is hidden and BackToMenu is shown.
		Assert.True(!Active("Next") && Active("BackToMenu"));
		Click("NextTutorial");
		Assert.Equal("GameScene_Lvl2", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Tutorial1sMenuButtonGoesBackToTheMapAsTutorial2s()
	{
		Start<Tutorial1Text>("Tutorial_01", "Tutorial_01", r => (int)r.TutorialEnumerator, r => r.TutorialEnumeratorText);
		Host.Run(1.2f);
		Object.FindObjectOfType<Tutorial1>().BackToMenu();
		Assert.Equal("SecondMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Tutorial2PlaysTheScriptedSoldierTurnStepByStepAndEndsOnItsButtons()
	{
		var texts = Start<Tutorial2Text>("GameScene_Lvl2", "Tutorial_02", r => (int)r.TutorialEnumerator, r => r.TutorialEnumeratorText);
		// A player who reads the first screen past the countdown: the tutorial's queue, nobody's turn yet.
		Host.Run(7);
		Assert.Equal(texts[(int)Tutorial2Type.T201], Shown());
		Assert.Equal("S1 H1 M1 T1 Se He Me Te", Queue());
		// Eight queued actions, one per unit in the queue string above.
		Assert.True(gm.GMActionList.Count == 8 && gm.currentTouchedCharacter == null);
		// The battle's menu takes no press until a step asks for one, nor on a step that waits for a board tap.
		Assert.Equal("Move is not interactable", Program.Command("click", "Move"));

		Next(texts, (int)Tutorial2Type.T202, (int)Tutorial2Type.T209);
		CharacterBase soldier = gm.currentTouchedCharacter;
		Assert.Same(Unit(CharacterType.Soldier, CharacterBreed.Vessel), soldier);
		Assert.False(Active("Next"));
		Click("Move");
		Assert.Equal(texts[(int)Tutorial2Type.T210], Shown());
		Next(texts, (int)Tutorial2Type.T211, (int)Tutorial2Type.T211);
		// Only cell 2,2 is offered for the walk.
		Assert.Equal("2,2", Marked(true));
		Assert.Equal("Act is not interactable", Program.Command("click", "Act"));
		Tap("2 2");
		Host.Run(0.6f);
		Assert.Equal(texts[(int)Tutorial2Type.T212], Shown());
		// Seconds into the turn, its timer stands still: the tutorial, not the clock, ends it.
		Assert.Equal("60", CharacterTimerScript.CurrentTimer.TimerText.text);
		Next(texts, (int)Tutorial2Type.T213, (int)Tutorial2Type.T215);
		Click("Act");
		Assert.Equal(texts[(int)Tutorial2Type.T216], Shown());
		Next(texts, (int)Tutorial2Type.T217, (int)Tutorial2Type.T217);
		Assert.Equal("1,1", Marked(false));
		Tap("1 1");
		Host.Run(0.6f);
		Assert.Equal(texts[(int)Tutorial2Type.T218], Shown());
		// The soldier's recorded plan is the walk, then the attack, in the order the taps were
		// made.
		Assert.Equal("Walk 2,2 Attack1 1,1", string.Join(" ", soldier.GMaction.action.Select(a => a.CharState + " " + a.Position.x + "," + a.Position.y)));
		Next(texts, (int)Tutorial2Type.T219, (int)Tutorial2Type.T221);
		Click("DoIt");
		// RunUntil reports whether the shown text became T222 within 8.
		Assert.True(Host.RunUntil(() => Shown() == texts[(int)Tutorial2Type.T222], 8));
		Next(texts, (int)Tutorial2Type.T223, (int)Tutorial2Type.T223);
		Assert.Equal(new Vector2(2, 2), soldier.CurrentPosOnTheMatrix);
		Assert.True(!Active("Next") && Active("NextTutorial"));
		Click("BackToMenu");
		Assert.Equal("SecondMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Tutorial3RunsTheSkillsLessonFromItsFirstStepToItsLast()
	{
		var texts = Start<Tutorial3Text>("Tutorial_03", "Tutorial_03", r => (int)r.TutorialEnumerator, r => r.TutorialEnumeratorText);
		Host.Run(6);
		Assert.Equal(texts[(int)Tutorial3Type.T301], Shown());
		// This scene's queue puts the Mystic first, so the lesson opens on the Mystic's turn.
		Assert.Equal("M1 T1 S1 H1 Se He Me Te", Queue());
		Assert.Same(Unit(CharacterType.Mystic, CharacterBreed.Vessel), gm.currentTouchedCharacter);

		Next(texts, (int)Tutorial3Type.T302, (int)Tutorial3Type.T302);
		Click("Skills");
		Next(texts, (int)Tutorial3Type.T303, (int)Tutorial3Type.T304);
		Click("Skill3");
		Next(texts, (int)Tutorial3Type.T305, (int)Tutorial3Type.T307);
		// Skill3 offers a single target, the enemy at 6,0.
		Assert.Equal("6,0", Marked(false));
		Tap("6 0");
		Click("DoIt");
		CharacterBase trickster = Unit(CharacterType.Trickster, CharacterBreed.Vessel), soldier = Unit(CharacterType.Soldier, CharacterBreed.Vessel);
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter == trickster, 20));
		// After the skill the enemy Trickster stands on the hexagon at 6,5.
		Assert.Equal(gm.GetTransformOfExagonFromXY(new Vector2(6, 5)).position, Unit(CharacterType.Trickster, CharacterBreed.EvilVessel).transform.position);

		Next(texts, (int)Tutorial3Type.T308, (int)Tutorial3Type.T311);
		Assert.Equal("2,2", Marked(true));
		Tap("2 2");
		Click("DoIt");
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter == soldier, 20));
		Assert.Equal(new Vector2(2, 2), trickster.CurrentPosOnTheMatrix);

		Next(texts, (int)Tutorial3Type.T312, (int)Tutorial3Type.T316);
		Click("Act");
		Next(texts, (int)Tutorial3Type.T317, (int)Tutorial3Type.T318);
		// The soldier's attack offers a single target, 2,3.
		Assert.Equal("2,3", Marked(false));
		Tap("2 3");
		Next(texts, (int)Tutorial3Type.T319, (int)Tutorial3Type.T321);
		// With no move made this turn, the plan holds only the attack.
		Assert.Equal("Attack1 2,3", string.Join(" ", soldier.GMaction.action.Select(a => a.CharState + " " + a.Position.x + "," + a.Position.y)));
		Click("DoIt");
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter == Unit(CharacterType.Healer, CharacterBreed.Vessel), 20));
		Next(texts, (int)Tutorial3Type.T322, (int)Tutorial3Type.T327);
		// The final step shows no Next button.
		Assert.False(Active("Next"));
	}
}
