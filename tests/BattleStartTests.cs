/*
 * Loads the Grassmere scene through the test host and checks how its battle opens. It watches the
 * countdown frame by frame, then matches each line-up entry to a game unit standing on its tile.
 * It compares the action queue with the visible queue slots. Finally it checks the first turn: the
 * menu opens for a player unit, and an AI unit acts and finishes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A battle built by the example's scene builders starts: countdown, units on their cells, the
/// queue, the first turn.
/// </summary>
[Collection("Host")]
public class BattleStartTests
{
	[Fact]
	public void GrassmereCountsDownPlacesTheUnitsAndStartsTheFirstTurn()
	{
		Debug.Output = null;
		// Sends anything the game writes to its persistent data path during the test into a temp
		// folder.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "battle-start-tests");
		Host.Reset();
		Scenes.RegisterAll();
		SceneManager.LoadScene("Grassmere");
		GameManagerScript gm = GameManagerScript.CurrentGameManager;
		MatrixManagerScript board = Object.FindObjectOfType<MatrixManagerScript>();

		var countdown = new List<string>();
		Assert.True(Host.RunUntil(() =>
		{
			string shown = gm.StartNumberText.gameObject.activeInHierarchy ? gm.StartNumberText.text : "";
			// Only changes are recorded, so a number shown over many frames counts once: frames
			// showing "5", "5", "", "4" give ["5", "4"].
			if (shown != "" && (countdown.Count == 0 || countdown.Last() != shown))
			{
				countdown.Add(shown);
			}
			return gm.IsGameStarted;
		}, 10));
		Assert.Equal(new[] { "5", "4", "3", "2", "1" }, countdown);
		Assert.False(gm.StartNumberText.gameObject.activeInHierarchy);

		Assert.Equal(board.CharactersOnField.Count, gm.ListOfCharacters.Count);
		foreach (CharacterOnField unit in board.CharactersOnField)
		{
			CharacterBase cb = gm.GetCharBaseFromPos(unit.HexPos);
			Assert.True(cb != null && cb.PlayerType == unit.PlayerType && cb.Breed == unit.Breed && cb.characterType == unit.Ct);
			Assert.Equal(MatrixElement.Character, board.GetMatrixElementInPos(unit.HexPos));
			Vector3 tile = board.GetTransformOfExagonFromXY(unit.HexPos).position;
			Assert.True(Vector3.Distance(tile, cb.transform.position) < 0.01f);
		}
		Assert.Equal(board.S4GEsOnField.Count, board.GetSagesOnTheBattleField().Count);

		// Both sides are sorted by ID, so queue order is ignored; only which units appear, and how
		// often, must match.
		Assert.Equal(gm.ListOfCharacters.OrderBy(c => c.ID), gm.GMActionList.Select(a => a.CB).OrderBy(c => c.ID));
		List<QueueElementScript> slots = QueueListScript.CurrentQueueListManager.ListOfQueueElements;
		// Active slots must show the queue's first entries in queue order; Take keeps a queue
		// longer than the slots from failing.
		Assert.Equal(gm.GMActionList.Select(a => a.CB).Take(slots.Count), slots.Where(s => s.gameObject.activeSelf).Select(s => s.Character));

		CharacterBase first = gm.GMActionList[0].CB;
		if (first.PlayerType == Players.p1)
		{
			Assert.Same(first, gm.currentTouchedCharacter);
			Assert.Same(first, ActionMenuScript.CurrentActionMenu.Character);
			Assert.True(gm.ZoomContainer.activeSelf && gm.AMS.MoveAnim.gameObject.activeInHierarchy);
		}
		else
		{
			Assert.True(first.GetComponent<CharacterAI>().CanIAct);
			// An AI unit starts its turn ready and must clear CanIAct within the host limit of 40.
			Assert.True(Host.RunUntil(() => !first.GetComponent<CharacterAI>().CanIAct, 40));
		}
	}
}
