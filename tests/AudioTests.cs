using System.Collections.Generic;
using System.IO;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Music and sound in the example's Grassmere battle, seen as the FMOD events and parameters they
/// start and set.
/// </summary>
[Collection("Host")]
public class AudioTests
{
	GameManagerScript gm;

	/// <summary>
	/// Loads the scene as at the game's launch: no earlier scene's audio data, no sound yet.
	/// </summary>
	void Load(string scene)
	{
		Debug.Output = null;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "audio-tests");
		Host.Reset();
		RuntimeManager.Reset();
		DataDrivenAudio.CurrentDataDrivenAudio = null;
		Scenes.RegisterAll();
		SceneManager.LoadScene(scene);
		gm = GameManagerScript.CurrentGameManager;
	}

	static EventInstance Music()
	{
		return RuntimeManager.Active.Single(e => e.Path.StartsWith("event:/Music/"));
	}

	[Fact]
	public void AMenuButtonPlaysItsUiSound()
	{
		Load("Grassmere");
		Assert.True(Host.RunUntil(() => gm.IsGameStarted, 7));
		Click("Act");
		Assert.Contains(new StudioAction("oneshot", "event:/UI/Confirm", null, 0), RuntimeManager.History);
	}

	/// <summary>
	/// The stage panel's difficulty (rising confirm), Close (back) and Play (do it): each sound's
	/// instance is released once started.
	/// </summary>
	[Fact]
	public void TheStagePanelsSoundsAreReleasedOnceStarted()
	{
		Load("WorldmapExpanded");
		Host.Run(2.1f);
		Click("Grassmere");
		Click("Hard");
		Click("Close");
		Click("Grassmere");
		Click("Play");
		Assert.Equal(new[] { 3, 3 }, new[] { Count("create", "event:/UI/"), Count("release", "event:/UI/") });
	}

	static int Count(string action, string path)
	{
		return RuntimeManager.History.Count(a => a.Action == action && a.Path.StartsWith(path));
	}

	/// <summary>
	/// From the world map into Grassmere and back: each scene's own track plays (the music manager is
	/// the map's, kept), the battle's stops on the win, and the music manager throws nowhere.
	/// </summary>
	[Fact]
	public void EachScenePlaysItsTrackAndTheBattlesStopsOnTheWin()
	{
		Load("WorldmapExpanded");
		var errors = new List<string>();
		Application.LogCallback onLog = (message, stack, type) => errors.AddRange(type == LogType.Exception && stack.Contains("MusicManager") ? new[] { message } : new string[0]);
		Application.logMessageReceived += onLog;
		Host.Run(3);
		Assert.Equal("event:/Music/Worldmap", Music().Path);
		Click("Grassmere");
		Host.Run(2);
		Click("Play");
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Grassmere", 7));
		Host.Frame();
		Assert.Equal("event:/Music/Grassmere", Music().Path);

		gm = GameManagerScript.CurrentGameManager;
		foreach (CharacterBase enemy in gm.ListOfCharacters.Where(c => c.PlayerType == Players.enemy))
		{
			enemy.gameObject.SetActive(false);
		}
		Host.Frame();
		Assert.True(gm.WinImg.enabled);
		Assert.DoesNotContain(RuntimeManager.Active, e => e.Path.StartsWith("event:/Music/"));
		Assert.True(Host.RunUntil(() => gm.FeedbackPanel.activeSelf, 3));
		Click("MainMenu");
		Assert.Equal("event:/Music/Worldmap", Music().Path);
		Application.logMessageReceived -= onLog;
		Assert.Empty(errors);
	}

	/// <summary>
	/// A battle, then the world map, then the main menu, with the music released on the way back to
	/// it: each track that stops is released, and the menu's plays.
	/// </summary>
	[Fact]
	public void EachStoppedTrackIsReleasedAndTheMenusPlaysAfterTheMusicIsReleased()
	{
		Load("Grassmere");
		Host.Frame();
		SceneManager.LoadScene("WorldmapExpanded");
		Host.Frame();
		MusicManager.instance.StopAndReleaseMusicInstances();
		SceneManager.LoadScene("MenuScene");
		Host.Frame();
		Assert.Equal("event:/Music/MainMenu", Music().Path);
		Assert.Equal(Count("create", "event:/Music/") - 1, Count("release", "event:/Music/"));
	}

	static List<CharacterOnField> SoldierAndHealer(bool enemyFirst)
	{
		var lineUp = new List<CharacterOnField> { BattleScene.Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 1, 4, 2), BattleScene.Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, 1, 4, 5) };
		if (enemyFirst)
		{
			lineUp.Reverse();
		}
		return lineUp;
	}

	/// <summary>
	/// The queue moves on after the enemy's turn: its slide sound loops meanwhile and is released
	/// when it stops.
	/// </summary>
	[Fact]
	public void TheQueuesSlideSoundIsReleasedWhenItStops()
	{
		Play.Grassmere(5, SoldierAndHealer(true), new List<S4GEOnField>(), true);
		Assert.True(Host.RunUntil(() => Count("stop", "event:/UI/QueueSlide") > 0, 40));
		Assert.Equal(1, Count("release", "event:/UI/QueueSlide"));
	}

	/// <summary>
	/// A unit that takes a shard plays GainSage: FMOD reads a parameter at its update, once a frame,
	/// so the music's shard cue holds 1 past the frame and goes back to 0 when the state ends.
	/// </summary>
	[Fact]
	public void TheShardCueHoldsWhileTheCapturersGainSagePlays()
	{
		gm = Play.Grassmere(5, SoldierAndHealer(false), new List<S4GEOnField>(), true);
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter != null, 12));
		CharacterBase healer = Play.At(4, 5);
		healer.StartCoroutine(healer.CurrentAnimator.SetAnimation(AnimationStateType.GainSage, 0));
		Host.Run(0.1f);
		Assert.Equal(1, Music().Parameters["DPC_ShardGain"]);
		Host.Run(0.5f);
		Assert.Equal(0, Music().Parameters["DPC_ShardGain"]);
	}

	/// <summary>
	/// A unit's own sounds, from its clips: the Soldier's steps, its hit when the Healer it attacks
	/// strikes back (mid-clip, after the attack's DoAction: the turn still goes on), and the Healer's
	/// death.
	/// </summary>
	[Fact]
	public void AUnitsStepsHitAndDeathPlayItsOwnSounds()
	{
		gm = Play.Grassmere(5, SoldierAndHealer(false), new List<S4GEOnField>(), true);
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter != null && !CameraBScript.CameraIsMoving, 12));
		Play.Click("Move");
		Play.Tap(4, 4);
		Play.Click("Act");
		Play.Tap(4, 5);
		Play.Click("DoIt");
		Play.Next();
		Play.At(4, 5).characterStats.DefendMagicDamage(1000);
		Host.Run(1);
		string[] sounds = RuntimeManager.History.Where(a => a.Path.StartsWith("event:/SFX/Characters/")).Select(a => a.Path.Substring(22)).Distinct().ToArray();
		Assert.Equal(new[] { "Soldier/Walk", "Soldier/Attack1", "Healer_Enemy/Attack1", "Soldier/Hit", "Healer_Enemy/Die" }, sounds);
	}

	static void Click(string name)
	{
		Object.FindObjectsOfType<Button>().First(b => b.name == name && b.gameObject.activeInHierarchy).onClick.Invoke();
		Host.Frame();
	}

	/// <summary>
	/// Team life 470 on each side. The player's loses a fifth: tier 2 against the enemy's 0 (code 20).
	/// With the tier-2 slider lowered to 70 and the enemy hurt a little, both are tier 1 (code 11), and
	/// the rising confirm takes the key of that tier from the track's key map.
	/// </summary>
	[Fact]
	public void TheBattleMusicFollowsTheTeamsLife()
	{
		Load("Grassmere");
		Assert.True(Host.RunUntil(() => gm.IsGameStarted, 7));
		CharacterBase soldier = gm.ListOfCharacters.First(c => c.PlayerType == Players.p1 && c.characterType == CharacterType.Soldier);
		soldier.characterStats.DefendMagicDamage(100 + soldier.characterStats.MagicAbsortion);
		Host.Frame();
		Assert.Equal(20, Music().Parameters["DPC_MusicHorizontalSequence"]);

		Object.FindObjectOfType<AudioController>().Tier_02 = 70;
		Host.Frame();
		CharacterBase healer = gm.ListOfCharacters.First(c => c.PlayerType == Players.enemy && c.characterType == CharacterType.Healer);
		healer.characterStats.DefendMagicDamage(20 + healer.characterStats.MagicAbsortion);
		Host.Frame();
		Assert.Equal(11, Music().Parameters["DPC_MusicHorizontalSequence"]);

		Object.FindObjectOfType<AudioManager>().UiSequentialConfirmAudio();
		MusicKey key = MusicManager.instance.currentMusic.musicKeyMap[11];
		Assert.Equal(new[] { (float)key.note, (float)key.scale }, RuntimeManager.History.Where(a => a.Action == "set" && a.Path == "event:/UI/SequentialConfirm" && a.Parameter.StartsWith("DPC_MusicKey")).Select(a => a.Value));
	}
}
