using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Scenes;

/// <summary>
/// The prefabs a battle instantiates: a unit of each class and breed, the shard and the death
/// cube, and the animator controller of the units with the events of their clips.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// The units' controller, on the "AnimState" integer. Attack1/Attack2 hit, then hand back to the
	/// turn (DoAction); Skill1..4 run the skill, then DoAction: their transitions wait for that
	/// DoAction (exit time), so a hit, buff or idle set meanwhile never cuts them short. Walk and
	/// WalkHurt loop their step sound till Idle or IdleHurt; Jump, Hit, HealBuff and Die play theirs;
	/// GainSage plays the shard cue and sound.
	/// </summary>
	public static RuntimeAnimatorController UnitController()
	{
		var c = new RuntimeAnimatorController { name = "Unit" };
		c.AddState("AnimState", (int)AnimationStateType.Attack1, 1.2f, false, Event("PlayAction", 0.2f, "Attack1"), Event("PhysicalAttack", 0.4f), Event("DoAction", 0.7f));
		c.AddState("AnimState", (int)AnimationStateType.Attack2, 1.2f, false, Event("PlayAction", 0.2f, "Attack2"), Event("MagicalAttack", 0.4f), Event("DoAction", 0.7f));
		c.SetExitTime("AnimState", (int)AnimationStateType.Attack1, 0.7f);
		c.SetExitTime("AnimState", (int)AnimationStateType.Attack2, 0.7f);
		for (int i = 1; i <= 4; i++)
		{
			c.AddState("AnimState", (int)AnimationStateType.Skill1 + i - 1, 1.2f, false, Event("PlayAction", 0.2f, "Skill" + i), Event("Skill" + i, 0.5f), Event("DoAction", 1.0f));
			c.SetExitTime("AnimState", (int)AnimationStateType.Skill1 + i - 1, 1.0f);
		}
		c.AddState("AnimState", (int)AnimationStateType.Idle, 0f, true);
		c.AddState("AnimState", (int)AnimationStateType.IdleHurt, 0f, true);
		c.AddState("AnimState", (int)AnimationStateType.Walk, 1f, true, Event("PlayAction", 0.5f, "Walk"));
		c.AddState("AnimState", (int)AnimationStateType.WalkHurt, 1.2f, true, Event("PlayAction", 0.6f, "Walk"));
		foreach (AnimationStateType clip in new[] { AnimationStateType.Jump, AnimationStateType.Hit, AnimationStateType.HealBuff })
		{
			c.AddState("AnimState", (int)clip, 0.6f, false, Event("PlayAction", 0.1f, clip.ToString()));
		}
		c.AddState("AnimState", (int)AnimationStateType.Die, 1.5f, false, Event("PlayAction", 0.2f, "Die"));
		c.SetExitTime("AnimState", (int)AnimationStateType.Die, 1f);
		c.AddState("AnimState", (int)AnimationStateType.GainSage, 1f, false);
		c.AddBehaviour("AnimState", (int)AnimationStateType.GainSage, new ShardCollectionAudio());
		c.AddBehaviour("AnimState", (int)AnimationStateType.GainSage, new AudioBehaviours { eventName = "event:/SFX/GainSage" });
		return c;
	}

	public static AnimationEvent Event(string function, float time, string text = null)
	{
		return new AnimationEvent { functionName = function, time = time, stringParameter = text };
	}

	/// <summary>
	/// A unit: the class script with its stats, movement, body and collider on the root; the model
	/// (child 0) with the Animator, its event receivers, the body mesh and the accessories; the
	/// camera spots and the two card cameras.
	/// </summary>
	public static GameObject Unit<T>(string name, RuntimeAnimatorController controller, GameObject deathCube, params string[] accessories) where T : CharacterBase
	{
		GameObject root = Go(name);
		T cb = root.AddComponent<T>();
		root.AddComponent<CharacterStats>();
		root.AddComponent<MovementScript>();
		root.AddComponent<Rigidbody>();
		// Under one unit high, so a camera ray that stops 1 short of the unit never hits it.
		BoxCollider box = root.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.4f, 0);
		box.size = new Vector3(0.8f, 0.8f, 0.8f);
		cb.OutLineScript = root.AddComponent<Outline>();
		CharacterAudio audio = root.AddComponent<CharacterAudio>();
		audio.gameAudioEventList = new[] { GameAudioEventName.Attack1, GameAudioEventName.Attack2, GameAudioEventName.Walk, GameAudioEventName.Jump, GameAudioEventName.Hit, GameAudioEventName.HealBuff, GameAudioEventName.Die }
			.Select(e => new GameAudioEvent { gameEventName = e, fmodEventName = "event:/SFX/Characters/" + name + "/" + e }).ToList();

		GameObject model = Go("Model", root.transform);
		model.AddComponent<Animator>().runtimeAnimatorController = controller;
		model.AddComponent<CharacterAnimatorManager>();
		AudioOnAnimationHelper helper = model.AddComponent<AudioOnAnimationHelper>();
		Set(helper, "characterAudio", audio);
		Set(helper, "characterBase", cb);
		cb.Body = Add<SkinnedMeshRenderer>("Body", model.transform);
		// Accessories wait below the model until the unit picks its own.
		foreach (string list in accessories)
		{
			string[] item = list.Split(':');
			Set(cb, item[0], Enumerable.Range(0, int.Parse(item[1])).Select(i => Go(item[0] + i, model.transform, new Vector3(0, -10, 0)).transform).ToList());
		}

		cb.CameraTarget = Go("CameraTarget", root.transform, new Vector3(0, 1, 0)).transform;
		cb.CameraPosList = Enumerable.Range(0, 4).Select(i => Go("Close" + i, cb.CameraTarget, new Vector3(0, 5 + 2 * i, -2.5f - i)).transform).ToList();
		cb.CameraFixedPosList = Enumerable.Range(1, 3).Select(i => Go("Fixed" + i, root.transform, new Vector3(0, 4 + 3 * i, -4 - 3 * i)).transform).ToList();
		cb.CameraRight = Add<Camera>("CameraRight", root.transform, new Vector3(1.5f, 1.5f, 2));
		cb.CameraLeft = Add<Camera>("CameraLeft", root.transform, new Vector3(-1.5f, 1.5f, 2));
		Set(cb, "DieCube", deathCube);
		Placeholders(root);
		Host.MakePrefab(root);
		return root;
	}

	/// <summary>
	/// The shard: its script and crystal.
	/// </summary>
	public static GameObject Shard()
	{
		GameObject root = Go("SAGE");
		root.AddComponent<SAGEScript>();
		Add<MeshRenderer>("Crystal", root.transform, new Vector3(0, 1, 0)).sharedMaterial = new Material(Shader.Find("Standard"));
		Placeholders(root);
		Host.MakePrefab(root);
		return root;
	}

	/// <summary>
	/// The cube a dead unit leaves: the script and its three crystals.
	/// </summary>
	public static GameObject DeathCube()
	{
		GameObject root = Go("DeathCube");
		DeadCubeScript cube = root.AddComponent<DeadCubeScript>();
		cube.SAGEList = new List<SAGEScript>();
		cube.Crystal1 = Add<MeshRenderer>("Crystal1", root.transform);
		cube.Crystal2 = Add<MeshRenderer>("Crystal2", root.transform);
		cube.Crystal3 = Add<MeshRenderer>("Crystal3", root.transform);
		Placeholders(root);
		Host.MakePrefab(root);
		return root;
	}

	/// <summary>
	/// Every unit prefab, by the GameManagerScript field that links it.
	/// </summary>
	public static Dictionary<string, GameObject> Units(GameObject deathCube)
	{
		RuntimeAnimatorController c = UnitController();
		string[] soldier = { "Helmets:2", "Shields:2", "Weapons:2" };
		string[] trickster = { "WeaponsL:2", "WeaponsR:2", "Vests:2" };
		string[] healer = { "Hats:2", "Weapons:2", "Potions:2" };
		string[] mystic = { "Hats:2", "Weapons:2", "Rings:2" };
		// A monster's gear slot is its class (Soldier 0 .. Mystic 3); only the first two hold a left-hand item.
		string[] monster = { "WeaponsL:2", "WeaponsR:4", "Hats:4" };
		return new Dictionary<string, GameObject>
		{
			{ "Soldier", Unit<WarriorScript>("Soldier", c, deathCube, soldier) },
			{ "Trickster", Unit<ThiefScript>("Trickster", c, deathCube, trickster) },
			{ "Healer", Unit<ClericScript>("Healer", c, deathCube, healer) },
			{ "Mystic", Unit<MageScript>("Mystic", c, deathCube, mystic) },
			{ "Soldier_Enemy", Unit<WarriorScript>("Soldier_Enemy", c, deathCube, soldier) },
			{ "Trickster_Enemy", Unit<ThiefScript>("Trickster_Enemy", c, deathCube, trickster) },
			{ "Healer_Enemy", Unit<ClericScript>("Healer_Enemy", c, deathCube, healer) },
			{ "Mystic_Enemy", Unit<MageScript>("Mystic_Enemy", c, deathCube, mystic) },
			{ "Bocaboca", Unit<BocaBocaScript>("Bocaboca", c, deathCube, monster) },
			{ "K_eru", Unit<K_eruScript>("K_eru", c, deathCube, monster) },
			{ "Nightmare", Unit<NightmareScript>("Nightmare", c, deathCube) },
		};
	}
}
