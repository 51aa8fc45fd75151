using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using Tellafen.ScreenShooter;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using static Scenes;

/// <summary>
/// The scenes around the battles: the main menu (MenuScene), the options (OptionsScene), the world
/// map with its stage panel (WorldmapExpanded), the older world map (SecondMenu) and the log
/// viewer (LogScene).
/// </summary>
public static class MenuScenes
{
	/// <summary>
	/// The loading screens' tips: their animation shows tip n for StateUI n (1 to 5).
	/// </summary>
	static readonly string[] Tips =
	{
		"Tip: a unit hit from behind takes more damage.",
		"Tip: break a shard to turn its power to your side.",
		"Tip: the queue at the top shows who acts next.",
		"Tip: high ground lets a unit strike first.",
		"Tip: a defeated unit leaves a cube that blocks its cell.",
	};

	static readonly Dictionary<CharacterType, SkillsType[]> ClassSkills = new Dictionary<CharacterType, SkillsType[]>
	{
		{ CharacterType.Soldier, new[] { SkillsType.Bash, SkillsType.Cripple, SkillsType.Charge, SkillsType.Protect } },
		{ CharacterType.Trickster, new[] { SkillsType.Wound, SkillsType.Trick, SkillsType.Trap, SkillsType.Shadow } },
		{ CharacterType.Healer, new[] { SkillsType.Heal, SkillsType.Justice, SkillsType.Haste, SkillsType.Holy } },
		{ CharacterType.Mystic, new[] { SkillsType.Poison, SkillsType.Slow, SkillsType.Vanish, SkillsType.Frost } },
	};

	/// <summary>
	/// Registers the menu scenes with SceneManager (and in Scenes.Names).
	/// </summary>
	public static void Register()
	{
		var scenes = new Dictionary<string, Action> { { "MenuScene", Menu }, { "OptionsScene", Options }, { "WorldmapExpanded", Worldmap }, { "SecondMenu", SecondMenu }, { "LogScene", Log } };
		foreach (KeyValuePair<string, Action> scene in scenes)
		{
			SceneManager.Register(scene.Key, scene.Value);
			Names.Add(scene.Key);
		}
	}

	/// <summary>
	/// The main menu: the intro video (on the camera) and splash; the disclaimer holding the kids
	/// panels with Start, Log and Tips (locked until ShowMenu makes the disclaimer interactable); the
	/// loading screen with its tip and the full-screen TapAnywhere button (interactable after the
	/// tip's 5 s). Clouds turn; the sparkles sit on the Start button. The menu's music plays, and the
	/// buttons play their UI sounds (confirm, back, do it).
	/// </summary>
	static void Menu()
	{
		Camera camera = MainCamera(new Vector3(0, 1, -10), Vector3.zero);
		camera.gameObject.AddComponent<VideoPlayer>();
		Add<Rotator>("Clouds", null, new Vector3(0, 6, 20)).Angles = new Vector3(0, 0, 4);
		Transform canvas = Canvas();
		BattleScene.Music("MainMenu");
		AudioMenu sound = Sounds(canvas);
		MenuManagerScript menu = Add<MenuManagerScript>("MenuManager");
		menu.SceneCamera = camera;
		Set(menu, "Video", Group("Video", canvas, 1, "(intro video)"));
		Set(menu, "SplashScreen", Group("SplashScreen", canvas, 1, "Hex Tactics"));
		CanvasGroup disclaimer = Group("Disclaimer", canvas, 0, "A work in progress: what you see may change.");
		disclaimer.interactable = false;
		Set(menu, "Disclaimer", disclaimer);
		Set(menu, "KidsBackGroung", Group("KidsBackground", disclaimer.transform, 0));
		Set(menu, "Kids", Group("Kids", disclaimer.transform, 0, "Four Vessels stand against the dark."));
		CanvasGroup kidsUI = Group("KidsUI", disclaimer.transform, 0);
		Set(menu, "KidsUI", kidsUI);
		menu.StartButton = menu.StartBtn = Button("Start", kidsUI.transform, "Start", menu.StartLoading, sound.AudioMenuConfirm);
		menu.StartButtonAnim = menu.StartButton.gameObject.AddComponent<Animator>();
		Button("Log", kidsUI.transform, "Log", menu.LogScene, sound.AudioMenuConfirm);
		Button("Tips", kidsUI.transform, "Tips", menu.OpenTutorialTipsCanvas, sound.AudioMenuConfirm);

		// The menu's tips canvas is shown while UIState is false, as its buttons use it.
		CanvasGroup tips = Group("TutorialTips", canvas, 0, "Open a stage on the map, pick a difficulty and press Play.");
		menu.TutorialTipsCanvas = tips.gameObject.AddComponent<Animator>();
		OnState(menu.TutorialTipsCanvas, "UIState", false, () => tips.alpha = 1);
		OnState(menu.TutorialTipsCanvas, "UIState", true, () => tips.alpha = 0);
		Button("CloseTips", tips.transform, "Close", menu.CloseTutorialTipsCanvas, sound.AudioMenuBack);

		CanvasGroup loading = Group("Loading", canvas, 0);
		loading.interactable = loading.blocksRaycasts = false;
		Set(menu, "Loading", loading);
		menu.Tip = Text("Tip", loading.transform);
		menu.PlayAnimation = TipAnimation(loading.transform, menu.Tip);
		menu.Tap = Text("TapAnywhere", Button("TapAnywhere", loading.transform, null, menu.LoadGrassmare, sound.AudioMenuDoIt).transform);

		ParticleSystem sparkles = Add<ParticleSystem>("Sparkles", null, new Vector3(0, -5, 0));
		sparkles.gameObject.AddComponent<MenuParticleSystemBehaviour>().TargetPosition = menu.StartButton.transform;
		Set(menu, "Sparkles", sparkles);
	}

	/// <summary>
	/// The options: four toggles and the volume bar, each calling its OptionManagerScript handler,
	/// and Back. Each toggle's label shows its check mark ([x] on), the bar's label its value. Back
	/// plays the back sound.
	/// </summary>
	static void Options()
	{
		Transform canvas = Canvas();
		AudioMenu sound = Sounds(canvas);
		OptionManagerScript options = Add<OptionManagerScript>("OptionManager");
		options.ShadowAL = Toggle("ShadowsAndLighting", canvas, "Shadows and lighting", options.ShadowAndLighting);
		options.AntiAli = Toggle("AntiAliasing", canvas, "Anti-aliasing", options.AntiAliasing);
		options.Par = Toggle("Particles", canvas, "Particles", options.Particles);
		options.Vol = Toggle("Sound", canvas, "Sound", options.Volume);
		options.VolSB = Ui<Scrollbar>("Volume", canvas);
		TextMeshProUGUI volume = Text("Volume", options.VolSB.transform, "Volume 0%");
		options.VolSB.onValueChanged.AddListener(options.VolumeScrollBar);
		options.VolSB.onValueChanged.AddListener(value => volume.text = "Volume " + Mathf.RoundToInt(value * 100) + "%");
		Button("Back", canvas, "Back", options.Back, sound.AudioMenuBack);
	}

	static Toggle Toggle(string name, Transform parent, string label, UnityAction<bool> onChange)
	{
		Toggle toggle = Ui<Toggle>(name, parent);
		TextMeshProUGUI text = Text(name, toggle.transform, "[ ] " + label);
		toggle.onValueChanged.AddListener(onChange);
		toggle.onValueChanged.AddListener(on => text.text = (on ? "[x] " : "[ ] ") + label);
		return toggle;
	}

	/// <summary>
	/// The world map: the camera flying to its start spot, a spot with a turning key for each stage
	/// of LevelsList.xml and its marker (a button named after the stage, with three stars and the
	/// stage's line-up at each difficulty), the stage panel, and the object that carries the chosen
	/// stage into its battle. The map's music plays; a marker plays the confirm sound.
	/// </summary>
	static void Worldmap()
	{
		Add<LevelGeneratorScript>("LevelGenerator");
		Camera camera = MainCamera(new Vector3(0, 30, -30), new Vector3(45, 0, 0));
		WorldmapCamera flight = camera.gameObject.AddComponent<WorldmapCamera>();
		flight.StartPos = Go("CameraStartPos", null, new Vector3(0, 16, -14)).transform;
		flight.StartPos.eulerAngles = new Vector3(50, 0, 0);
		Go("Light").AddComponent<Animator>().gameObject.AddComponent<LightBehaviourScript>();
		Transform canvas = Canvas();
		BattleScene.Music("Worldmap");
		AudioMenu sound = Sounds(canvas);

		List<LvlClass> stages = Utils.Deserialize<List<LvlClass>>("LevelsList");
		for (int i = 0; i < stages.Count; i++)
		{
			int level = i + 1;
			Transform spot = Go(stages[i].Name + " Spot", null, new Vector3(-6 + 6 * (i % 3), 0, 4 * i)).transform;
			Add<KeyRotation>("Key", spot, Vector3.up);
			Button button = Button(stages[i].Name, canvas, level.ToString("00") + " " + stages[i].Name);
			button.gameObject.AddComponent<CanvasGroup>().alpha = 0;
			OnMapUIElementScript marker = button.gameObject.AddComponent<OnMapUIElementScript>();
			button.onClick.AddListener(marker.OpenStageExplainer);
			button.onClick.AddListener(sound.AudioMenuConfirm);
			marker.LvlName = stages[i].Name;
			marker.LevelValue = level;
			marker.objectToFollow = spot;
			marker.MC = camera;
			marker.CanvasParent = canvas.GetComponent<RectTransform>();
			marker.Star1 = Ui<Image>("Star1", button.transform);
			marker.Star2 = Ui<Image>("Star2", button.transform);
			marker.Star3 = Ui<Image>("Star3", button.transform);
			marker.Star1.enabled = marker.Star2.enabled = marker.Star3.enabled = false;
			marker.Easy = LineUp(level, WorldMapDifficultyState.Easy);
			marker.Hard = LineUp(level, WorldMapDifficultyState.Hard);
			marker.Waves = LineUp(level, WorldMapDifficultyState.Waves);
		}
		StagePanel(canvas, sound);
	}

	/// <summary>
	/// The stage panel: number, name and description, the Easy / Hard / Waves buttons, Play and
	/// Close; its UIState animation fades it in and out. Play shows the loading screen with a tip. The
	/// difficulties play the rising confirm, Play the do-it sound, Close the back sound.
	/// </summary>
	static void StagePanel(Transform canvas, AudioMenu sound)
	{
		StageExplainerScript panel = Ui<StageExplainerScript>("StageExplainer", canvas);
		CanvasGroup group = panel.CG = panel.gameObject.AddComponent<CanvasGroup>();
		group.alpha = 0;
		group.interactable = group.blocksRaycasts = false;
		Animator fade = panel.gameObject.AddComponent<Animator>();
		OnState(fade, "UIState", true, () => { group.alpha = 1; group.interactable = true; });
		OnState(fade, "UIState", false, () => { group.alpha = 0; group.interactable = false; });
		panel.LevelNumber = Text("StageNumber", panel.transform);
		panel.LvlNameTMP = Text("StageName", panel.transform);
		panel.LvlDescriptionTMP = Text("StageDescription", panel.transform);
		string[] difficulties = { "Easy", "Hard", "Waves" };
		WorldMapButtonScript[] buttons = new WorldMapButtonScript[3];
		for (int i = 0; i < 3; i++)
		{
			int value = i;
			Button button = Button(difficulties[i], panel.transform, difficulties[i], () => panel.DifficultySelected(value), sound.AudioMenuSequentialConfirm);
			WorldMapButtonScript wmb = buttons[i] = button.gameObject.AddComponent<WorldMapButtonScript>();
			wmb.Off = Ui<Image>("Off", button.transform);
			wmb.On = Ui<Image>("On", button.transform);
			wmb.Selected = Ui<Image>("Selected", button.transform);
			wmb.SetButton(i == 0 ? WorldMapButtonState.Selected : WorldMapButtonState.off);
		}
		panel.EasyBtn = buttons[0];
		panel.HardBtn = buttons[1];
		panel.WavesBtn = buttons[2];
		Button("Play", panel.transform, "Play", panel.PlayMatch, sound.AudioMenuDoIt);
		Button("Close", panel.transform, "Close", panel.Disappear, sound.AudioMenuBack);

		panel.LoadingCanvas = Group("Loading", canvas, 0);
		panel.LoadingBG1 = Ui<Image>("LoadingBackground", panel.LoadingCanvas.transform).gameObject;
		panel.LoadingBG1.SetActive(false);
		panel.PlayAnimation = TipAnimation(panel.LoadingCanvas.transform, Text("Tip", panel.LoadingCanvas.transform));
	}

	/// <summary>
	/// A stage's line-up at a difficulty: the player's four Vessels (level 1) against two enemies at
	/// the stage's level (Easy), four two levels stronger (Hard) or five monsters and a Soldier one
	/// level stronger (Waves); one shard (Hard: two).
	/// </summary>
	static LevelInfoContainer LineUp(int level, WorldMapDifficultyState difficulty)
	{
		int enemyLevel = level + (difficulty == WorldMapDifficultyState.Hard ? 2 : difficulty == WorldMapDifficultyState.Waves ? 1 : 0);
		var lineUp = new LevelInfoContainer();
		lineUp.CharactersOnField.AddRange(new[] { Unit(CharacterBreed.Vessel, CharacterType.Soldier, 1, 4, 2), Unit(CharacterBreed.Vessel, CharacterType.Trickster, 1, 5, 1),
			Unit(CharacterBreed.Vessel, CharacterType.Healer, 1, 4, 1), Unit(CharacterBreed.Vessel, CharacterType.Mystic, 1, 3, 1) });
		lineUp.CharactersOnField.AddRange(difficulty == WorldMapDifficultyState.Easy
			? new[] { Unit(CharacterBreed.EvilVessel, CharacterType.Soldier, enemyLevel, 4, 6), Unit(CharacterBreed.Bocaboca, CharacterType.Soldier, enemyLevel, 2, 5) }
			: difficulty == WorldMapDifficultyState.Hard
			? new[] { Unit(CharacterBreed.EvilVessel, CharacterType.Soldier, enemyLevel, 4, 6), Unit(CharacterBreed.EvilVessel, CharacterType.Healer, enemyLevel, 4, 7),
				Unit(CharacterBreed.EvilVessel, CharacterType.Mystic, enemyLevel, 3, 6), Unit(CharacterBreed.K_eru, CharacterType.Mystic, enemyLevel, 6, 5) }
			: new[] { Unit(CharacterBreed.Bocaboca, CharacterType.Soldier, enemyLevel, 2, 5), Unit(CharacterBreed.Bocaboca, CharacterType.Soldier, enemyLevel, 6, 5),
				Unit(CharacterBreed.K_eru, CharacterType.Mystic, enemyLevel, 3, 6), Unit(CharacterBreed.K_eru, CharacterType.Mystic, enemyLevel, 5, 6), Unit(CharacterBreed.EvilVessel, CharacterType.Soldier, enemyLevel, 4, 7) });
		lineUp.S4GEsOnField.Add(Shard(ShardsType.Heal, enemyLevel, 4, 4));
		if (difficulty == WorldMapDifficultyState.Hard)
		{
			lineUp.S4GEsOnField.Add(Shard(ShardsType.Damage, enemyLevel, 7, 4));
		}
		return lineUp;
	}

	/// <summary>
	/// A unit at a cell: a Vessel is the player's; the others are the computer's. Vessels have their
	/// class's four skills, monsters its first.
	/// </summary>
	static CharacterOnField Unit(CharacterBreed breed, CharacterType type, int level, int x, int y)
	{
		bool enemy = breed != CharacterBreed.Vessel;
		return new CharacterOnField
		{
			PlayerType = enemy ? Players.enemy : Players.p1, Breed = breed, Ct = type, Level = level, FixedPos = true, HexPos = new Vector2(x, y), AI = enemy,
			SkillsList = ClassSkills[type].Take(breed == CharacterBreed.Vessel || breed == CharacterBreed.EvilVessel ? 4 : 1).ToList(), AIB = new AIBehaviourType { RandomValues = true },
		};
	}

	static S4GEOnField Shard(ShardsType type, int level, int x, int y)
	{
		return new S4GEOnField { St = type, Level = level, Power = 8, Defence = 10, Spirit = 10, Intelligence = 8, PowerFactor = 1, DefenceFactor = 1, SpiritFactor = 1, IntelligenceFactor = 1, HexPos = new Vector2(x, y) };
	}

	/// <summary>
	/// The older world map, seen from straight above: the ground, a "Floor" tile named after each stage
	/// on it (a tap on it loads that stage), a "Log" tile that opens the log, their labels, and the
	/// loading screen with its tip and progress.
	/// </summary>
	static void SecondMenu()
	{
		MainCamera(new Vector3(0, 20, 0), new Vector3(90, 0, 0));
		SecondMenuManagerScript manager = Add<SecondMenuManagerScript>("SecondMenuManager");
		Add<BoxCollider>("Ground", null, new Vector3(0, -1, 0)).size = new Vector3(40, 1, 40);
		Transform canvas = Canvas();
		List<string> tiles = Utils.Deserialize<List<LvlClass>>("LevelsList").Select(s => s.Name).Concat(new[] { "Log" }).ToList();
		for (int i = 0; i < tiles.Count; i++)
		{
			GameObject tile = Go(tiles[i], null, new Vector3(0, 0, 9 - 6 * i));
			tile.tag = tiles[i] == "Log" ? "Log" : "Floor";
			tile.layer = LayerMask.NameToLayer("Stage");
			BoxCollider box = tile.AddComponent<BoxCollider>();
			box.center = new Vector3(0, -0.5f, 0);
			box.size = new Vector3(4, 1, 4);
			Text(tiles[i], canvas, tiles[i]);
		}
		CanvasGroup loading = Group("Loading", canvas, 0);
		Set(manager, "Loading", loading);
		manager.Tip = Text("Tip", loading.transform);
		manager.PlayAnimation = TipAnimation(loading.transform, manager.Tip);
		manager.Tap = Text("Progress", loading.transform);
	}

	/// <summary>
	/// The log viewer: the game's log (Utils.WriteLog's file) in one text.
	/// </summary>
	static void Log()
	{
		string path = Path.Combine(Application.persistentDataPath, "Log.txt");
		Text("Log", Canvas(), File.Exists(path) ? File.ReadAllText(path) : "");
	}

	static Camera MainCamera(Vector3 position, Vector3 angles)
	{
		GameObject go = Go("Main Camera", null, position);
		go.tag = "MainCamera";
		go.transform.eulerAngles = angles;
		return go.AddComponent<Camera>();
	}

	/// <summary>
	/// The sound events and, on the canvas, the AudioMenu that the buttons call for their sounds.
	/// </summary>
	static AudioMenu Sounds(Transform canvas)
	{
		BattleScene.Sounds();
		return canvas.gameObject.AddComponent<AudioMenu>();
	}

	/// <summary>
	/// A screen-sized canvas.
	/// </summary>
	static Transform Canvas()
	{
		Canvas canvas = Ui<Canvas>("Canvas", null);
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		return canvas.transform;
	}

	/// <summary>
	/// A panel with a CanvasGroup at an alpha and, when given, a text named after it + "Text".
	/// </summary>
	static CanvasGroup Group(string name, Transform parent, float alpha, string text = null)
	{
		CanvasGroup group = Ui<CanvasGroup>(name, parent);
		group.alpha = alpha;
		if (text != null)
		{
			Text(name + "Text", group.transform, text);
		}
		return group;
	}


	/// <summary>
	/// A loading screen's tip animation: entering StateUI n shows tip n in the text.
	/// </summary>
	static Animator TipAnimation(Transform parent, TMP_Text tip)
	{
		Animator animator = Ui<Animator>("TipAnimation", parent);
		for (int i = 1; i <= Tips.Length; i++)
		{
			string text = Tips[i - 1];
			OnState(animator, "StateUI", i, () => tip.text = text);
		}
		return animator;
	}

	/// <summary>
	/// Gives the animator a state for the parameter's value whose clip does what enter does (the
	/// clips are not here: only their effect on what `show` prints).
	/// </summary>
	static void OnState(Animator animator, string parameter, object value, Action enter)
	{
		if (animator.runtimeAnimatorController == null)
		{
			animator.runtimeAnimatorController = new RuntimeAnimatorController { name = animator.name };
		}
		animator.runtimeAnimatorController.AddState(parameter, value, 0, true);
		animator.runtimeAnimatorController.AddBehaviour(parameter, value, new Clip { Enter = enter });
	}

	/// <summary>
	/// A state's clip, reduced to what it does to the scene when the state is entered.
	/// </summary>
	sealed class Clip : StateMachineBehaviour
	{
		public Action Enter;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Enter();
		}
	}
}
