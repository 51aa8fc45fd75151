using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The three tutorials, each a battle scene with the tutorial's panel over it: Tutorial_01 (the
/// introduction screens, over the stages' line-up), GameScene_Lvl2 (Tutorial 2, the guided Soldier
/// turn) and Tutorial_03 (the skills tutorial), these two with the four Vessels on each side.
/// </summary>
public static class TutorialScenes
{
	static readonly CharacterType[] Classes = { CharacterType.Soldier, CharacterType.Trickster, CharacterType.Healer, CharacterType.Mystic };

	static readonly SkillsType[][] ClassSkills =
	{
		new[] { SkillsType.Bash, SkillsType.Cripple, SkillsType.Charge, SkillsType.Protect },
		new[] { SkillsType.Wound, SkillsType.Trick, SkillsType.Trap, SkillsType.Shadow },
		new[] { SkillsType.Heal, SkillsType.Justice, SkillsType.Haste, SkillsType.Holy },
		new[] { SkillsType.Poison, SkillsType.Slow, SkillsType.Vanish, SkillsType.Frost },
	};

	/// <summary>
	/// Registers the tutorial scenes with SceneManager (and in Scenes.Names).
	/// </summary>
	public static void Register()
	{
		var scenes = new Dictionary<string, Action> { { "Tutorial_01", Tutorial1 }, { "GameScene_Lvl2", Tutorial2 }, { "Tutorial_03", Tutorial3 } };
		foreach (KeyValuePair<string, Action> scene in scenes)
		{
			SceneManager.Register(scene.Key, scene.Value);
			Names.Add(scene.Key);
		}
	}

	/// <summary>
	/// Introduction screens: the class buttons (SeeVessel with the class page's step) show on the
	/// Vessels pages, with the class's portrait on its page; Menu and Next tutorial on the last.
	/// </summary>
	static void Tutorial1()
	{
		Tutorial1 t = Panel<Tutorial1>("Tutorial_01");
		// Child order Soldier, Healer, Mystic, Trickster, as the class pages enlarge them.
		foreach (string arrow in new[] { "Soldier", "Healer", "Mystic", "Trickster" })
		{
			Ui("Arrow" + arrow, t.ArrowContainer);
		}
		t.CharacterImage = Ui<Image>("ClassPortrait", t.TutorialImage.transform);
		Transform cards = Ui("Cards", t.UICanvas.transform).transform;
		t.Card1 = Ui<Animator>("Card1", cards);
		t.Card2 = Ui<Animator>("Card2", cards);
		t.Card3 = Ui<Animator>("Card3", cards);
		t.Card4 = Ui<Animator>("Card4", cards);
		Image[] portraits = { t.SoldierF = Ui<Image>("SoldierPortrait", cards), t.TricksterF = Ui<Image>("TricksterPortrait", cards),
			t.HealerF = Ui<Image>("HealerPortrait", cards), t.MysticF = Ui<Image>("MysticPortrait", cards) };
		t.TimerAnim = Ui<Animator>("TutorialTimer", t.UICanvas.transform);
		t.TimerText = Text("TutorialTimerText", t.TimerAnim.transform);
		Button[] classButtons = Enumerable.Range(0, 4).Select(i => Button(Classes[i].ToString(), t.TutorialImage.transform, Classes[i].ToString(), () => t.SeeVessel((int)Tutorial1Type.T106 + i))).ToArray();
		Button exit = Button("ExitVessels", t.TutorialImage.transform, "Back to the classes", t.ExitVessels);
		Button menu = Button("BackToMenu", t.TutorialImage.transform, "Menu", t.BackToMenu);
		Button next = Button("NextTutorial", t.TutorialImage.transform, "Next tutorial", t.NextTutorial);
		Steps(t.TutorialAnim, typeof(Tutorial1Type), s =>
		{
			bool classPage = s >= (int)Tutorial1Type.T106 && s <= (int)Tutorial1Type.T109;
			Array.ForEach(classButtons, b => b.gameObject.SetActive(s >= (int)Tutorial1Type.T105 && s <= (int)Tutorial1Type.T109));
			exit.gameObject.SetActive(classPage);
			t.CharacterImage.gameObject.SetActive(classPage);
			t.CharacterImage.sprite = classPage ? portraits[s - (int)Tutorial1Type.T106].sprite : null;
			menu.gameObject.SetActive(s == (int)Tutorial1Type.T123);
			next.gameObject.SetActive(s == (int)Tutorial1Type.T123);
		});
	}

	/// <summary>
	/// The guided Soldier turn: the Soldier walks to (2,2) and strikes the enemy Soldier on (1,1).
	/// Next hides on the steps that wait for the player's move and at the end, where Menu and Next
	/// tutorial show. Tutorial 2 dims and locks the action menu's Undo and drives Do it's animation.
	/// Its MainCanvas group is the tutorial's own canvas (the panel, on top) and its UI group the
	/// battle's canvas: a step that waits for the player lets the pointer through the one to the other.
	/// </summary>
	static void Tutorial2()
	{
		Tutorial2 t = Panel<Tutorial2>("GameScene_Lvl2");
		Vessels(4, 2, 5, 1, 4, 1, 3, 1, 1, 1, 5, 6, 4, 7, 3, 6);
		ActionMenuScript actions = UnityEngine.Object.FindObjectOfType<ActionMenuScript>();
		t.BackBtn = actions.BackBtn;
		t.BackBtn.gameObject.AddComponent<Image>();
		t.ActBtnAnim = actions.DoItAnim.GetComponent<Animator>();
		t.UICanvasGroup = actions.transform.parent.gameObject.AddComponent<CanvasGroup>();
		t.MainCanvas = t.MainTutCanvas.gameObject.AddComponent<CanvasGroup>();
		t.SkipBackAnim = Ui<Animator>("SkipBack", t.TutorialImage.transform);
		Button menu = Button("BackToMenu", t.TutorialImage.transform, "Menu", t.BackToMenu);
		Button next = Button("NextTutorial", t.TutorialImage.transform, "Next tutorial", t.NextTutorial);
		var waits = new[] { Tutorial2Type.T209, Tutorial2Type.T211, Tutorial2Type.T215, Tutorial2Type.T217, Tutorial2Type.T221, Tutorial2Type.T223 };
		Steps(t.TutorialAnim, typeof(Tutorial2Type), s =>
		{
			t.NextCmd.gameObject.SetActive(!waits.Contains((Tutorial2Type)s));
			menu.gameObject.SetActive(s == (int)Tutorial2Type.T223);
			next.gameObject.SetActive(s == (int)Tutorial2Type.T223);
		});
	}

	/// <summary>
	/// The skills tutorial: the Mystic vanishes the enemy Trickster on (6,0), the Trickster walks to
	/// (2,2) and the Soldier on (3,3) strikes the enemy Soldier on (2,3). Next hides on the last step.
	/// </summary>
	static void Tutorial3()
	{
		Tutorial3 t = Panel<Tutorial3>("Tutorial_03");
		Vessels(3, 3, 4, 1, 3, 1, 5, 1, 2, 3, 6, 0, 4, 7, 5, 6);
		t.BackBtn = UnityEngine.Object.FindObjectOfType<ActionMenuScript>().BackBtn;
		t.NextBtn = t.NextCmd;
		// The lesson casts Vanish on the Mystic's first turn, so the player's Mystic comes with it charged.
		var mystic = (GameObject)typeof(GameManagerScript).GetField("Mystic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType<GameManagerScript>());
		mystic.GetComponent<CharacterBase>().Skill3CoolDown = Utils.Deserialize<List<SkillClass>>("SkillList").First(s => s.SkillName == "Vanish").SkillCoolDown;
		Steps(t.TutorialAnim, typeof(Tutorial3Type), s => t.NextCmd.gameObject.SetActive(s != (int)Tutorial3Type.T327));
	}

	/// <summary>
	/// The battle scene with the tutorial's canvas over it: the text panel with Next and Back, the
	/// covers and the tutorial's UI canvas (whose group the tutorial locks), the step animator. The
	/// board is not a stage, so a win unlocks none.
	/// </summary>
	static T Panel<T>(string scene) where T : TutorialBase
	{
		BattleScene.Build(scene, 1);
		UnityEngine.Object.FindObjectOfType<MatrixManagerScript>().Level = 0;
		Canvas main = Ui<Canvas>("TutorialCanvas", null);
		T t = main.gameObject.AddComponent<T>();
		t.MainTutCanvas = main;
		t.Covers = Ui<Canvas>("Covers", main.transform);
		t.UICanvas = Ui<Canvas>("TutorialUI", main.transform);
		t.UICanvasGroup = t.UICanvas.gameObject.AddComponent<CanvasGroup>();
		t.ArrowContainer = Ui("Arrows", t.UICanvas.transform).transform;
		t.TutorialAnim = main.gameObject.AddComponent<Animator>();
		t.TutorialImage = Ui<Image>("TutorialPanel", main.transform);
		t.TutorialImageText = Text("TutorialText", t.TutorialImage.transform);
		t.TutorialImageText.gameObject.AddComponent<Animator>();
		t.NextCmd = Button("Next", t.TutorialImage.transform, "Next", () => t.Next());
		t.BackCmd = Button("Previous", t.TutorialImage.transform, "Back", () => t.Back());
		return t;
	}

	/// <summary>
	/// The line-up: the player's Vessels then the computer's, each side in class order (Soldier,
	/// Trickster, Healer, Mystic), at the cells given as x, y pairs; no shards.
	/// </summary>
	static void Vessels(params int[] cells)
	{
		MatrixManagerScript board = UnityEngine.Object.FindObjectOfType<MatrixManagerScript>();
		board.CharactersOnField = Enumerable.Range(0, 8).Select(i => BattleScene.Unit(i < 4 ? Players.p1 : Players.enemy, i < 4 ? CharacterBreed.Vessel : CharacterBreed.EvilVessel,
			Classes[i % 4], 1, cells[2 * i], cells[2 * i + 1], ClassSkills[i % 4])).ToList();
		board.S4GEsOnField = new List<S4GEOnField>();
	}

	/// <summary>
	/// Gives the tutorial's animator a state for each step ("TutorialState" = the step's number);
	/// entering it shows what the step's clip shows (the clips are not here: only their effect on
	/// which buttons are there).
	/// </summary>
	static void Steps(Animator animator, Type steps, Action<int> enter)
	{
		var controller = new RuntimeAnimatorController { name = "Tutorial" };
		foreach (int step in Enum.GetValues(steps))
		{
			controller.AddState("TutorialState", step, 0, true);
			controller.AddBehaviour("TutorialState", step, new Clip { Enter = () => enter(step) });
		}
		animator.runtimeAnimatorController = controller;
	}

	sealed class Clip : StateMachineBehaviour
	{
		public Action Enter;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Enter();
		}
	}

}
