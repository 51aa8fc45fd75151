using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// A battle stage (Grassmere, Memory Shrine, Waterfall Passage): the hex board with the stage's
/// line-up, the managers with their prefabs, the battle UI, the camera and the audio objects.
/// </summary>
public static class BattleScene
{
	/// <summary>
	/// World distance between neighbouring columns (x) and between cells of a column (z).
	/// </summary>
	const float ColumnStep = 1.732f, RowStep = 2f;

	/// <summary>
	/// The board's centre: the fixed spot that the top view (CameraBScript.SetCamPosition) looks down on.
	/// </summary>
	static readonly Vector3 Centre = new Vector3(-340, 0, 2.2f);

	/// <summary>
	/// Raised tiles (cell, height).
	/// </summary>
	static readonly Dictionary<Vector2, int> Hills = new Dictionary<Vector2, int>
	{
		{ new Vector2(0, 2), 1 }, { new Vector2(1, 1), 1 }, { new Vector2(1, 2), 2 },
		{ new Vector2(7, 2), 1 }, { new Vector2(7, 3), 2 }, { new Vector2(8, 2), 1 },
	};

	/// <summary>
	/// Builds the stage: its name picks the music (and, in GameManagerScript, the post-processing
	/// profile); level is the stage number, kept by the board for the unlock on a win and used as
	/// the enemies' level.
	/// </summary>
	public static void Build(string stage, int level)
	{
		GameObject cameraGo = Go("Main Camera", null, Centre + new Vector3(0, 14, -14));
		cameraGo.tag = "MainCamera";
		cameraGo.AddComponent<Camera>();
		CameraBScript cameraScript = cameraGo.AddComponent<CameraBScript>();
		cameraScript.BaseTransform = Go("CameraBase", null, cameraGo.transform.position).transform;
		cameraScript.LookAtPointOnBase = Go("CameraLookAt", null, Centre).transform;
		cameraGo.transform.LookAt(cameraScript.LookAtPointOnBase);

		Board(level);

		GameManagerScript gm = Add<GameManagerScript>("GameManager");
		SkillContainer skills = Add<SkillContainer>("SkillContainer");
		skills.AudioSkillsList = Enum.GetValues(typeof(SkillsType)).Cast<SkillsType>().Skip(1)
			.Select(s => new AudioSkill { SkillName = s, SkillPath = "event:/SFX/Skills/" + s }).ToList();
		Placeholders(Add<SkillIconsListClass>("SkillIcons").gameObject);
		Particles();
		Audio(stage);

		GameObject deathCube = Prefabs.DeathCube();
		Set(gm, "SAGE", Prefabs.Shard());
		foreach (KeyValuePair<string, GameObject> unit in Prefabs.Units(deathCube))
		{
			Set(gm, unit.Key, unit.Value);
		}
		gm.PostProcessing = true;
		gm.ListOfPP = new[] { "Memory Shrine", "Grassmere", "Waterfall Passage", "Default" }.Select(n => new PostProcessingProfile { name = n }).ToList();
		gm.CardRT = new List<RenderTexture> { new RenderTexture(256, 256, 24) { name = "CardRT" } };
		gm.CharMaterialBase = new Material(Shader.Find("Standard")) { name = "Character" };
		gm.DissolvenceMaterial = new Material(Shader.Find("Standard")) { name = "Dissolve" };
		Placeholders(UI(gm).gameObject);
	}

	/// <summary>
	/// The board: a hexagon of nine columns (x 0..8, the middle one 9 cells high, the outer ones 5),
	/// laid out as SingleFloorScript's neighbours say: a column left of the middle sits half a cell
	/// higher (z) than the next one to the right, one right of it half a cell lower. Each tile's top
	/// is at its height, with a "Floor" collider under it for the units' ray down.
	/// </summary>
	static void Board(int level)
	{
		MatrixManagerScript board = Add<MatrixManagerScript>("Board");
		board.Level = level;
		var ground = new Material(Shader.Find("Standard")) { name = "Ground" };
		for (int x = 0; x < 9; x++)
		{
			int inner = 4 - Math.Abs(x - 4);
			for (int y = 0; y <= 4 + inner; y++)
			{
				Hills.TryGetValue(new Vector2(x, y), out int height);
				GameObject tile = Go("Hex " + x + "," + y, board.transform, Centre + new Vector3((x - 4) * ColumnStep, height, RowStep * (y - 4 + (4 - inner) / 2f)));
				tile.tag = "Floor";
				SingleFloorScript sfs = tile.AddComponent<SingleFloorScript>();
				sfs.HexagonPos = new Vector2(x, y);
				sfs.HeightType = height;
				BoxCollider box = tile.AddComponent<BoxCollider>();
				box.center = new Vector3(0, -0.5f, 0);
				box.size = new Vector3(1.7f, 1, 1.9f);
				tile.AddComponent<MeshRenderer>().sharedMaterial = ground;
				board.LoSFS.Add(sfs);
			}
		}

		board.CharactersOnField = LineUp(level);
		board.S4GEsOnField = new List<S4GEOnField>
		{
			new S4GEOnField { St = ShardsType.Heal, Level = level, Power = 8, Defence = 10, Spirit = 10, Intelligence = 8, PowerFactor = 1, DefenceFactor = 1, SpiritFactor = 1, IntelligenceFactor = 1, HexPos = new Vector2(4, 4) },
			new S4GEOnField { St = ShardsType.Damage, Level = level, Power = 8, Defence = 10, Spirit = 10, Intelligence = 8, PowerFactor = 1, DefenceFactor = 1, SpiritFactor = 1, IntelligenceFactor = 1, HexPos = new Vector2(7, 4) },
		};
	}

	/// <summary>
	/// The stage's units: the player's four Vessels at the near side, the enemies (computer-driven,
	/// of the stage's level) at the far side. Both Soldiers carry Pain, Glory, Honour and Protect; the
	/// player's Healer carries Life, which the computer has no use for.
	/// </summary>
	public static List<CharacterOnField> LineUp(int level)
	{
		return new List<CharacterOnField>
		{
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 1, 4, 2, SkillsType.Pain, SkillsType.Glory, SkillsType.Honour, SkillsType.Protect),
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Trickster, 1, 5, 1, SkillsType.Wound, SkillsType.Trick, SkillsType.Trap, SkillsType.Shadow),
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Healer, 1, 4, 1, SkillsType.Heal, SkillsType.Justice, SkillsType.Life, SkillsType.Holy),
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Mystic, 1, 3, 1, SkillsType.Poison, SkillsType.Slow, SkillsType.Vanish, SkillsType.Frost),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, level, 4, 6, SkillsType.Pain, SkillsType.Glory, SkillsType.Honour, SkillsType.Protect),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, level, 4, 7, SkillsType.Heal, SkillsType.Justice, SkillsType.Haste, SkillsType.Holy),
			Unit(Players.enemy, CharacterBreed.Bocaboca, CharacterType.Soldier, level, 2, 5, SkillsType.Bash),
			Unit(Players.enemy, CharacterBreed.K_eru, CharacterType.Mystic, level, 6, 5, SkillsType.Poison),
			Unit(Players.enemy, CharacterBreed.Nightmare, CharacterType.None, level, 5, 7, SkillsType.Frost),
		};
	}

	public static CharacterOnField Unit(Players side, CharacterBreed breed, CharacterType type, int level, int x, int y, params SkillsType[] skills)
	{
		return new CharacterOnField
		{
			PlayerType = side, Breed = breed, Ct = type, Level = level, SkillsList = skills.ToList(), FixedPos = true, HexPos = new Vector2(x, y),
			AI = side == Players.enemy, AIB = new AIBehaviourType { RandomValues = true },
		};
	}

	/// <summary>
	/// The pooled particle systems, one of each name the game asks for, switched off.
	/// </summary>
	static void Particles()
	{
		ParticlesSystemPool pool = Add<ParticlesSystemPool>("ParticlesPool");
		string[] effects = { "Magical_Attack", "Physical_Attack", "ProtectShield", "ProtectSoldierHit", "Death", "Poison", "Slow", "Vanish", "Frost", "Heal", "Haste", "Wound", "Trap", "Trick", "Justice", "Charge", "Holy" };
		string[] casts = { "Physical_Attack", "Bash", "Charge", "Cripple", "Frost", "Frost_Event", "Haste", "Heal", "Holy", "Poison", "Protect", "Shadow", "Slow", "Trap", "Trick", "Vanish", "Wound" };
		foreach (string name in effects)
		{
			pool.EffectParticles.Add(Particle(name, pool.transform));
		}
		foreach (string name in casts)
		{
			pool.CastParticles.Add(Particle(name, pool.transform));
		}
		foreach (SkillsType skill in Enum.GetValues(typeof(SkillsType)).Cast<SkillsType>().Skip(1))
		{
			pool.LoopParticles.Add(Particle(skill.ToString(), pool.transform));
		}
		// The magic projectile climbs before it flies.
		pool.EffectParticles[0].gameObject.AddComponent<MagicalAttackMovement>();
	}

	static ParticleSystem Particle(string name, Transform parent)
	{
		ParticleSystem ps = Add<ParticleSystem>(name, parent);
		ps.gameObject.SetActive(false);
		return ps;
	}

	/// <summary>
	/// The battle's audio: the stage's music, the sound events, the audio data of the battle and the
	/// music tiers' sliders.
	/// </summary>
	static void Audio(string stage)
	{
		Music(stage);
		Sounds();
		Add<DataDrivenAudio>("DataDrivenAudio");
		Add<AudioController>("AudioController");
	}

	/// <summary>
	/// The music manager (kept across scenes) with the scene's track, and the MusicPlayer that
	/// starts it.
	/// </summary>
	public static void Music(string track)
	{
		MusicManager music = Add<MusicManager>("MusicManager");
		Set(music, "startingMusic", Piece("Start"));
		Set(music, "mainMenuMusic", Piece("MainMenu"));
		music.battle1Music = Piece("Battle1");
		music.battle2Music = Piece("Battle2");
		music.thisStageMusic = Piece(track);
		Add<MusicPlayer>("MusicPlayer");
	}

	/// <summary>
	/// The sound events: effects under event:/SFX/ (covered by bus:/SFX), UI sounds under event:/UI/.
	/// </summary>
	public static void Sounds()
	{
		AudioManager sounds = Add<AudioManager>("AudioManager");
		foreach (string e in new[] { "startingMist", "shardHit", "shardDestroyed", "death", "dodge", "defend", "criticalHit" })
		{
			Set(sounds, e, "event:/SFX/" + char.ToUpper(e[0]) + e.Substring(1));
		}
		foreach (string e in new[] { "confirm", "sequentialConfirm", "doIt", "back", "error" })
		{
			Set(sounds, e, "event:/UI/" + char.ToUpper(e[0]) + e.Substring(1));
		}
	}

	/// <summary>
	/// A track with its key at each music tier that MusicManager sets (the player's tier 0 to 3 times
	/// 10 plus the enemy's, 0 to 33): the key of the player's tier.
	/// </summary>
	static MusicPiece Piece(string name)
	{
		MusicNote[] notes = { MusicNote.C, MusicNote.A, MusicNote.D, MusicNote.E };
		return new MusicPiece
		{
			musicName = "event:/Music/" + name,
			musicKeyMap = Enumerable.Range(0, 34).Select(t => new MusicKey { note = notes[t / 10], scale = t < 10 ? MusicScale.Major : MusicScale.Minor }).ToList(),
		};
	}

	/// <summary>
	/// The battle UI, linked to the game manager.
	/// </summary>
	static Transform UI(GameManagerScript gm)
	{
		Transform canvas = Ui<Canvas>("Canvas", null).transform;
		gm.CanvasScalerWM = canvas.gameObject.AddComponent<CanvasScaler>();

		gm.StartNumberText = Text("StartNumber", Ui("Countdown", canvas).transform);
		gm.ActionDisplay = Ui<Canvas>("ActionDisplay", canvas, 0, 300);
		gm.ActionDisplay.gameObject.AddComponent<Animator>();
		Ui<Image>("BannerAttack", gm.ActionDisplay.transform);
		Ui<Image>("BannerSupport", gm.ActionDisplay.transform);
		Text("ActionText", gm.ActionDisplay.transform);

		gm.ZoomContainer = Ui("Zoom", canvas, 450, 0);
		gm.ZoomInAnim = Button("ZoomIn", gm.ZoomContainer.transform, gm.ZoomIn).gameObject.AddComponent<Animator>();
		gm.ZoomOutAnim = Button("ZoomOut", gm.ZoomContainer.transform, gm.ZoomOut).gameObject.AddComponent<Animator>();
		gm.TopViewAnim = Button("TopView", gm.ZoomContainer.transform, gm.TopView).gameObject.AddComponent<Animator>();
		gm.ZoomContainer.SetActive(false);

		gm.CanvasLoading = Ui<CanvasGroup>("Loading", canvas);
		gm.CanvasLoading.alpha = 0;
		gm.Tap = Text("Tap", gm.CanvasLoading.transform);

		gm.WinLoseCanvas = Ui<CanvasGroup>("WinLose", canvas);
		gm.WinLoseCanvas.alpha = 0;
		gm.WinLoseAnim = gm.WinLoseCanvas.gameObject.AddComponent<Animation>();
		gm.WinBackground = Ui<Image>("Background", gm.WinLoseCanvas.transform);
		gm.WinImg = Ui<Image>("Win", gm.WinLoseCanvas.transform);
		gm.LoseImg = Ui<Image>("Lose", gm.WinLoseCanvas.transform);
		gm.WinImg.enabled = gm.LoseImg.enabled = false;
		gm.FakeParticleWin = Ui("WinParticles", gm.WinLoseCanvas.transform);
		gm.FakeParticleWin.SetActive(false);
		gm.FeedbackPanel = Ui("Feedback", canvas);
		Text("FeedbackText", gm.FeedbackPanel.transform, "How was the battle?");
		Button("Restart", gm.FeedbackPanel.transform, gm.Reset);
		Button("MainMenu", gm.FeedbackPanel.transform, gm.ReturnToMainMenu);
		gm.FeedbackPanel.SetActive(false);

		gm.InfoCharContainer = Ui("UnitEffects", canvas).transform;
		for (int i = 0; i < 12; i++)
		{
			UiInfoCanvas panel = Ui<UiInfoCanvas>("Effects" + i, gm.InfoCharContainer);
			panel.EffectIcons = Enumerable.Range(0, 4).Select(n => Ui<Image>("Effect" + n, panel.transform, 40 * n)).ToList();
			panel.gameObject.SetActive(false);
		}
		gm.BattlefieldIconsContainer = Ui("LifeBars", canvas).transform;
		for (int i = 0; i < 12; i++)
		{
			BarsInBattlefieldScript bar = Ui<BarsInBattlefieldScript>("LifeBar" + i, gm.BattlefieldIconsContainer);
			bar.healthBar = Ui("Bar", bar.transform).transform;
			bar.HealthFill = Ui<Image>("Fill", bar.healthBar);
			bar.SelectedFrame = Ui("Selected", bar.healthBar);
			bar.SelectedFrame.SetActive(false);
			bar.gameObject.SetActive(false);
		}
		gm.ChildStats = Ui<StatsDHScriptManager>("Popups", canvas);
		gm.ChildStats.Children = new List<StatsDHScript>();
		for (int i = 0; i < 6; i++)
		{
			GameObject container = Ui("Popup" + i, gm.ChildStats.transform);
			StatsDHScript popup = Ui<StatsDHScript>("Stat", container.transform);
			popup.BGImage = popup.gameObject.AddComponent<Image>();
			popup.TextUI = Text("PopupText", popup.transform);
			popup.canvasRectT = canvas.GetComponent<RectTransform>();
			popup.Container = container;
			gm.ChildStats.Children.Add(popup);
			container.SetActive(false);
		}

		gm.AMS = ActionMenu(canvas);
		Queue(canvas);
		Info(canvas);
		CharacterTimerScript timer = Ui<CharacterTimerScript>("Timer", canvas, 0, 750);
		timer.TimerCanvas = timer.gameObject.AddComponent<CanvasGroup>();
		timer.TimerText = Text("TimerText", timer.transform);
		timer.TimerBar = Ui<Image>("TimerBar", timer.transform);
		gm.TutorialTipsCanvas = Tips(canvas, gm);
		return canvas;
	}

	/// <summary>
	/// The action menu: the first menu (Move, Act, Skills, DoIt, Undo) and the skill menu (Skill1..4,
	/// Back), each button calling the ActionMenuScript method of its name and a menu sound.
	/// </summary>
	static ActionMenuScript ActionMenu(Transform canvas)
	{
		GameObject root = Ui("ActionMenu", canvas, 0, -700);
		ActionMenuScript menu = root.AddComponent<ActionMenuScript>();
		AudioMenu sound = root.AddComponent<AudioMenu>();
		menu.UIDecisionCanvas = root.AddComponent<Canvas>();
		root.AddComponent<CanvasGroup>();

		menu.FirstMenuContainer = Ui<CanvasGroup>("FirstMenu", root.transform);
		Transform first = menu.FirstMenuContainer.transform;
		menu.FirstMenuAnim = first.gameObject.AddComponent<Animator>();
		menu.MoveAnim = MenuButton("Move", first, menu.Move, sound.AudioMenuConfirm);
		menu.ActAnim = MenuButton("Act", first, menu.Act, sound.AudioMenuConfirm);
		menu.SkillAnim = MenuButton("Skills", first, menu.Skills, sound.AudioMenuConfirm);
		menu.DoItAnim = MenuButton("DoIt", first, menu.EndActions, sound.AudioMenuDoIt);
		menu.DoItAnim.GetComponent<Button>().interactable = false;
		menu.BackBtn = Button("Undo", first, menu.DeleteLastAction, sound.AudioMenuBack);
		menu.BackBtn.gameObject.SetActive(false);
		menu.MoveTriangleAnim = Ui<Animator>("MoveTriangle", menu.MoveAnim.transform);
		menu.AttackTriangleAnim = Ui<Animator>("ActTriangle", menu.ActAnim.transform);
		menu.SkillTriangleAnim = Ui<Animator>("SkillsTriangle", menu.SkillAnim.transform);
		menu.MoveActionsN = Ui<Image>("MoveCount", menu.MoveAnim.transform);
		menu.ActActionsN = Ui<Image>("ActCount", menu.ActAnim.transform);
		menu.SkillsActionsN = Ui<Image>("SkillsCount", menu.SkillAnim.transform);
		menu.MoveActionsN.enabled = menu.ActActionsN.enabled = menu.SkillsActionsN.enabled = false;
		menu.ActionsNumebers = Enumerable.Range(1, 8).Select(n => new Sprite { name = "Number" + n }).ToList();

		menu.SkillContainerCanvas = Ui<CanvasGroup>("SkillMenu", root.transform);
		Transform skills = menu.SkillContainerCanvas.transform;
		menu.SkillCanvas = skills.gameObject.AddComponent<Canvas>();
		menu.SkillMenuAnim = skills.gameObject.AddComponent<Animator>();
		UnityAction[] skillMethods = { menu.Skill1, menu.Skill2, menu.Skill3, menu.Skill4 };
		menu.SkillsBtnList = new List<GameObject>();
		var cooldowns = new List<RectTransform>();
		var animators = new List<Animator>();
		for (int i = 0; i < 4; i++)
		{
			Button skill = Button("Skill" + (i + 1), skills, skillMethods[i], sound.AudioMenuSequentialConfirm);
			skill.gameObject.AddComponent<Image>();
			animators.Add(skill.gameObject.AddComponent<Animator>());
			cooldowns.Add(Ui("CoolDown", skill.transform).GetComponent<RectTransform>());
			skill.gameObject.SetActive(false);
			menu.SkillsBtnList.Add(skill.gameObject);
		}
		menu.Skill1CoolDown = cooldowns[0];
		menu.Skill2CoolDown = cooldowns[1];
		menu.Skill3CoolDown = cooldowns[2];
		menu.Skill4CoolDown = cooldowns[3];
		menu.Skill1Anim = animators[0];
		menu.Skill2Anim = animators[1];
		menu.Skill3Anim = animators[2];
		menu.Skill4Anim = animators[3];
		Button("Back", skills, menu.Back, sound.AudioMenuBack);
		return menu;
	}

	/// <summary>
	/// The eight-slot turn queue; its "queue leave" animation (Move = true) ends with ChangeChar, its
	/// slide sound playing while it runs.
	/// </summary>
	static void Queue(Transform canvas)
	{
		QueueListScript queue = Ui<QueueListScript>("Queue", canvas, 0, 880);
		queue.QueueAnim = queue.gameObject.AddComponent<Animator>();
		var controller = new RuntimeAnimatorController { name = "Queue" };
		controller.AddState("Move", true, 0.4f, false, Prefabs.Event("ChangeChar", 0.4f));
		controller.AddBehaviour("Move", true, new AudioBehaviours { eventName = "event:/UI/QueueSlide", isLoop = true });
		queue.QueueAnim.runtimeAnimatorController = controller;
		queue.ListOfQueueElements = new List<QueueElementScript>();
		for (int i = 0; i < 8; i++)
		{
			QueueElementScript slot = Ui<QueueElementScript>("Slot" + (i + 1), queue.transform, -420 + 120 * i);
			slot.SideFrame = slot.gameObject.AddComponent<Image>();
			slot.Portrait = Ui<Image>("Portrait", slot.transform);
			slot.EventIcon = Ui<Image>("EventIcon", slot.transform);
			slot.NameText = Text("Queue" + (i + 1), slot.transform);
			slot.gameObject.SetActive(false);
			queue.ListOfQueueElements.Add(slot);
		}
	}

	/// <summary>
	/// The info panels: selected unit, unit description, planned attack, versus preview, skill.
	/// </summary>
	static void Info(Transform canvas)
	{
		InfoCanvasScript info = Ui<InfoCanvasScript>("InfoCanvas", canvas, 0, 500);
		Transform p = Panel("SelectedUnit", info, out info.CharInfoPanel);
		info.CharPortrait = Ui<Image>("Portrait", p);
		info.CharNameText = Text("UnitName", p);
		info.CharHPText = Text("UnitHP", p);
		info.CharLevelText = Text("UnitLevel", p);
		info.CharClassText = Text("UnitClass", p);
		p = Panel("Description", info, out info.CharDesPanel);
		info.DesNameText = Text("DesName", p);
		info.DesHPText = Text("DesHP", p);
		info.DesLevelText = Text("DesLevel", p);
		info.DesClassText = Text("DesClass", p);
		info.DesStatsText = Text("DesStats", p);
		p = Panel("Act", info, out info.ActPanel);
		info.ActTypeText = Text("ActType", p);
		info.ActDamageText = Text("ActDamage", p);
		info.ActRangeText = Text("ActRange", p);
		p = Panel("Versus", info, out info.VSPanel);
		info.AttackerNameText = Text("AttackerName", p);
		info.AttackerHPText = Text("AttackerHP", p);
		info.TargetContainer = Ui("Target", p);
		info.TargetNameText = Text("TargetName", info.TargetContainer.transform);
		info.TargetHPText = Text("TargetHP", info.TargetContainer.transform);
		info.DamageText = Text("Damage", p);
		info.HitChanceText = Text("HitChance", p);
		p = Panel("Skill", info, out info.SkillInfoPanel);
		info.SkillIcon = Ui<Image>("SkillIcon", p);
		info.SkillNameText = Text("SkillName", p);
		info.SkillInfoText = Text("SkillInfo", p);
		info.SkillCoolDownText = Text("SkillCoolDown", p);
	}

	static Transform Panel(string name, InfoCanvasScript info, out GameObject panel)
	{
		panel = Ui(name, info.transform);
		panel.AddComponent<CanvasGroup>().alpha = 0;
		panel.SetActive(false);
		return panel.transform;
	}

	/// <summary>
	/// The tips canvas with one tip of each type, QUEUE's open from the start, and the buttons that
	/// open and close it.
	/// </summary>
	static Animator Tips(Transform canvas, GameManagerScript gm)
	{
		Button("OpenTips", canvas, gm.OpenTutorialTipsCanvas);
		GameObject root = Ui("TipsCanvas", canvas);
		UICanvasTipManager manager = root.AddComponent<UICanvasTipManager>();
		manager.TipText = Text("TipText", root.transform);
		Button("CloseTips", root.transform, gm.CloseTutorialTipsCanvas);
		var tips = new Dictionary<TipsType, string>
		{
			{ TipsType.QUEUE, "The queue at the top shows who acts next." },
			{ TipsType.COUNTDOWN, "Plan your turn before the timer runs out: then it ends with what you chose." },
			{ TipsType.ACTIONS, "On your turn choose Move, Act or Skills, then press Do it." },
			{ TipsType.MOVE, "Move: tap a blue cell to walk there." },
			{ TipsType.ATTACK, "Act: tap a red cell to attack what stands on it." },
			{ TipsType.SKILLS, "Skills: each unit has four, chosen from the skill menu." },
			{ TipsType.SKILLSCOOLDOWN, "A skill needs some turns to charge again after use." },
			{ TipsType.UNITS, "Tap a unit's cell to see its details." },
			{ TipsType.SOLDIER, "The Soldier holds the front and protects his allies." },
			{ TipsType.TRICKSTER, "The Trickster strikes from behind and swaps places." },
			{ TipsType.HEALER, "The Healer mends wounds from a distance." },
			{ TipsType.MYSTIC, "The Mystic weakens and freezes enemies from afar." },
			{ TipsType.HPBAR, "The bar over a unit is its life." },
			{ TipsType.DEFEATED, "A defeated unit leaves a cube that blocks its cell." },
			{ TipsType.STRATEGY1, "Take your time: look at the enemies before you act." },
			{ TipsType.STRATEGY2, "Attacks from the side and from behind hurt more." },
			{ TipsType.STRATEGY3, "Break the shards to turn their power to your side." },
		};
		foreach (KeyValuePair<TipsType, string> tip in tips)
		{
			UITipScript uiTip = Ui<UITipScript>("Tip" + tip.Key, root.transform);
			uiTip.Tip = new TipClass { TipType = tip.Key, Tip = tip.Value };
			uiTip.isOpen = tip.Key == TipsType.QUEUE;
			if (tip.Key == TipsType.MOVE || tip.Key == TipsType.ATTACK || tip.Key == TipsType.SKILLS)
			{
				uiTip.Tip.Pre_requisite.Add(TipsType.ACTIONS);
			}
			manager.ListOfTips.Add(uiTip);
		}
		return root.AddComponent<Animator>();
	}

	static Button Button(string name, Transform parent, params UnityAction[] onClick)
	{
		Button button = Ui<Button>(name, parent);
		foreach (UnityAction call in onClick)
		{
			button.onClick.AddListener(call);
		}
		return button;
	}

	/// <summary>
	/// An action-menu button: Button, Animator and MenuButtonScript on one object.
	/// </summary>
	static MenuButtonScript MenuButton(string name, Transform parent, params UnityAction[] onClick)
	{
		Button button = Button(name, parent, onClick);
		button.gameObject.AddComponent<Animator>();
		return button.gameObject.AddComponent<MenuButtonScript>();
	}
}
