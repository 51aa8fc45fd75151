using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the battle tests share: the example's Grassmere battle loaded with a line-up carried in as
/// the world map carries it, and a player's clicks and taps on it.
/// </summary>
static class Play
{
	/// <summary>
	/// Loads Grassmere with these units and shards (acting in the order given when inOrder, by the
	/// stage's fixed queue places), the game's log muted, its files in a fresh folder, no sound yet.
	/// </summary>
	internal static GameManagerScript Grassmere(int seed, List<CharacterOnField> lineUp, List<S4GEOnField> shards, bool inOrder)
	{
		Debug.Output = null;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "battle-tests", Guid.NewGuid().ToString());
		Host.Reset();
		FMODUnity.RuntimeManager.Reset();
		UnityEngine.Random.InitState(seed);
		for (int i = 0; inOrder && i < lineUp.Count; i++)
		{
			lineUp[i].FixedQueuePos = true;
			lineUp[i].PosOnQueue = i;
		}
		Host.Build(() => new GameObject("LevelGenerator").AddComponent<LevelGeneratorScript>());
		LevelGeneratorScript.Instance.CharactersOnField = lineUp;
		LevelGeneratorScript.Instance.S4GEsOnField = shards;
		LevelGeneratorScript.Instance.Level = 1;
		Scenes.RegisterAll();
		SceneManager.LoadScene("Grassmere");
		return GameManagerScript.CurrentGameManager;
	}

	internal static CharacterBase At(int x, int y)
	{
		return GameManagerScript.CurrentGameManager.GetCharBaseFromPos(new Vector2(x, y));
	}

	internal static Button ButtonNamed(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name && b.gameObject.activeInHierarchy);
	}

	internal static void Click(string name)
	{
		Button button = ButtonNamed(name);
		Assert.True(Program.Pressable(button), name + " is not interactable");
		button.onClick.Invoke();
		Host.Run(0.1f);
	}

	internal static void Tap(int x, int y)
	{
		UnityEngine.Object.FindObjectsOfType<SingleFloorScript>().First(t => t.HexagonPos == new Vector2(x, y)).gameObject.SendMessage(Scenes.TapMessage);
		Host.Frame();
	}

	/// <summary>
	/// Has the computer unit decide a turn on its worker thread from where it stands; returns the
	/// exceptions that the decision logged.
	/// </summary>
	internal static List<string> Decide(CharacterBase unit)
	{
		var thrown = new List<string>();
		Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) thrown.Add(message); };
		Application.logMessageReceived += log;
		CharacterAI ai = unit.GetComponent<CharacterAI>();
		ai.NextHexPos = new Vector2(-1, -1);
		ai.StartNewThread();
		ai.thread.Join();
		Application.logMessageReceived -= log;
		return thrown;
	}

	/// <summary>
	/// Runs until the next turn (of a unit, a shard or an event) starts, within these seconds (40 unless said).
	/// </summary>
	internal static void Next(float seconds = 40)
	{
		int turn = GameManagerScript.CurrentGameManager.NumberOfTurns;
		Assert.True(Host.RunUntil(() => GameManagerScript.CurrentGameManager.NumberOfTurns > turn, seconds));
	}
}
