using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The console host: loads a scene, runs the player loop in simulated time and takes the player's
/// input from standard input, one command a line (wait, click, tap, key, show, quit).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.RegisterAll();
		string scene = args.Length > 0 ? string.Join(" ", args) : "MenuScene";
		if (!Scenes.Names.Contains(scene))
		{
			Console.WriteLine((args.Length > 0 ? "No scene named \"" + scene + "\"" : "The game's first scene, MenuScene, is not built here yet")
				+ "; the scenes are: " + string.Join(", ", Scenes.Names.Select(n => "\"" + n + "\"")));
			return;
		}
		SceneManager.LoadScene(scene);
		Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + " loaded. Commands: wait SECONDS, click NAME, set NAME VALUE, tap X Y, tap NAME, key KEY, show, quit");
		string line;
		GameObject loaded = null;
		while (true)
		{
			// As in Unity, a scene's first frame runs before any input: a load ends every object not
			// kept, this one too, and the new scene's first frame then runs before a command is read.
			while (loaded == null)
			{
				loaded = new GameObject("Loaded");
				Host.Frame();
				Announce();
			}
			if ((line = Console.ReadLine()) == null)
			{
				break;
			}
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			if (words[0] == "quit")
			{
				break;
			}
			try
			{
				Console.WriteLine(Command(words[0], string.Join(" ", words.Skip(1))));
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e);
			}
		}
	}

	/// <summary>
	/// Runs one command and returns what to print ("" when the game's log says it all).
	/// </summary>
	public static string Command(string verb, string arg)
	{
		switch (verb)
		{
			case "wait":
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
				{
					return "wait needs a number of seconds, e.g. wait 2";
				}
				for (int frames = Mathf.RoundToInt(seconds / Host.FrameTime); frames > 0; frames--)
				{
					Host.Frame();
					Announce();
				}
				return "(t = " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s)";
			case "click":
			case "set":
				string name = verb == "set" ? arg.Substring(0, Math.Max(0, arg.LastIndexOf(' '))) : arg;
				Selectable control = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(b => b.name == name && b.gameObject.activeInHierarchy && (verb == "set" ? b is Slider || b is Scrollbar : b is Button || b is Toggle));
				if (control == null)
				{
					return verb == "set" ? "No active slider or scrollbar named \"" + name + "\" (set NAME VALUE)" : "No active button or toggle named \"" + arg + "\"";
				}
				if (!Pressable(control))
				{
					return name + " is not interactable";
				}
				// As Unity's event system does, an exception in a handler is logged and the game goes on.
				try
				{
					float.TryParse(arg.Substring(name.Length).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
					if (control is Button button)
					{
						button.onClick.Invoke();
					}
					else if (control is Toggle toggle)
					{
						toggle.isOn = !toggle.isOn;
					}
					else if (control is Slider slider)
					{
						slider.value = value;
					}
					else
					{
						((Scrollbar)control).value = value;
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				Host.Frame();
				Announce();
				return "";
			case "tap":
				if (UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.name == arg && c.gameObject.activeInHierarchy) is Collider named)
				{
					// The pointer goes down and up on the collider's point on screen, for the game's own raycast.
					Input.SetMouse(Camera.main.WorldToScreenPoint(named.bounds.center), true, true);
					Host.Frame();
					Announce();
					return "";
				}
				string[] xy = arg.Split(' ');
				if (xy.Length != 2 || !int.TryParse(xy[0], out int x) || !int.TryParse(xy[1], out int y))
				{
					return "tap needs a cell or a collider's name, e.g. tap 2 3 or tap Log";
				}
				SingleFloorScript tile = UnityEngine.Object.FindObjectsOfType<SingleFloorScript>().FirstOrDefault(t => t.HexagonPos == new Vector2(x, y));
				if (tile == null)
				{
					return "No board cell " + x + "," + y;
				}
				tile.gameObject.SendMessage(Scenes.TapMessage);
				Host.Frame();
				Announce();
				return "";
			case "key":
				if (!Enum.TryParse(arg, true, out KeyCode key))
				{
					return "No key named \"" + arg + "\"";
				}
				Input.PressKey(key);
				Host.Frame();
				Announce();
				return "";
			case "show":
				return Show();
			default:
				return "Unknown command \"" + verb + "\"; the commands are: wait SECONDS, click NAME, set NAME VALUE, tap X Y, key KEY, show, quit";
		}
	}

	/// <summary>
	/// As Unity's event system: the control is interactable, and no CanvasGroup on it or on a parent
	/// lets the pointer through (blocksRaycasts false).
	/// </summary>
	public static bool Pressable(Selectable control)
	{
		for (Transform t = control.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<CanvasGroup>() is CanvasGroup group && !group.blocksRaycasts)
			{
				return false;
			}
		}
		return control.IsInteractable();
	}

	/// <summary>
	/// What is on screen: the scene, its texts and, in a battle, the board, the queue, the unit
	/// whose turn it is and the action menu.
	/// </summary>
	public static string Show()
	{
		var s = new StringBuilder();
		s.AppendLine("Scene: " + SceneManager.GetActiveScene().name + "   t = " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
		foreach (Graphic text in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(Visible))
		{
			string value = TextOf(text);
			if (!string.IsNullOrEmpty(value))
			{
				s.AppendLine("  " + text.name + ": " + value);
			}
		}
		foreach (WorldMapButtonScript b in UnityEngine.Object.FindObjectsOfType<WorldMapButtonScript>().Where(b => b.Selected.enabled))
		{
			s.AppendLine("  " + b.name + ": selected");
		}
		foreach (Image star in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.name.StartsWith("Star") && Visible(i)))
		{
			s.AppendLine("  " + star.transform.parent.name + ": " + star.name);
		}
		GameManagerScript gm = GameManagerScript.CurrentGameManager;
		MatrixManagerScript matrix = UnityEngine.Object.FindObjectOfType<MatrixManagerScript>();
		if (gm != null && matrix != null)
		{
			s.Append(Board(gm, matrix));
		}
		return s.ToString().TrimEnd();
	}

	/// <summary>
	/// The big on-screen messages (countdown, action banner, damage popups, tips): printed during a
	/// run as they appear or change.
	/// </summary>
	static readonly string[] Announced = { "StartNumber", "ActionText", "PopupText", "TipText" };

	static readonly Dictionary<Graphic, string> announced = new Dictionary<Graphic, string>();

	static void Announce()
	{
		List<Graphic> shown = UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => Announced.Contains(g.name) && Visible(g)).ToList();
		foreach (Graphic g in shown)
		{
			string value = TextOf(g);
			if (!string.IsNullOrEmpty(value) && (!announced.TryGetValue(g, out string last) || value != last))
			{
				Console.WriteLine(">> " + g.name + ": " + value);
			}
			announced[g] = value;
		}
		foreach (Graphic g in announced.Keys.Except(shown).ToList())
		{
			announced.Remove(g);
		}
	}

	static string TextOf(Graphic g)
	{
		string value = g is TMP_Text tmp ? tmp.text : g is Text t ? t.text : null;
		return value == null ? null : value.Replace("\n", " | ");
	}

	/// <summary>
	/// On screen: active and enabled, not under a transparent CanvasGroup, nor under an Animator
	/// that has its panel closed (UIState) or its banner gone (Do).
	/// </summary>
	static bool Visible(Graphic g)
	{
		if (!g.gameObject.activeInHierarchy || !g.enabled)
		{
			return false;
		}
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			Animator animator = t.GetComponent<Animator>();
			if ((group != null && group.alpha == 0) || (animator != null && t != g.transform && (t.name == "TipsCanvas" ? !animator.GetBool("UIState") : t.name == "ActionDisplay" && !animator.GetBool("Do"))))
			{
				return false;
			}
		}
		return true;
	}

	static string Board(GameManagerScript gm, MatrixManagerScript matrix)
	{
		var s = new StringBuilder();
		int[,] m = matrix.GetCurrentPlayerMatrix(false);
		s.AppendLine("Board (x across, y up; unit = class initial + side (1 player, e enemy) : HP; (S1) = its shadow, where it plans to go; ShardN = a shard N turns from charged; h = tile height; ~ can move, ! can target):");
		s.Append("    ");
		for (int x = 0; x < m.GetLength(0); x++)
		{
			s.Append(("x" + x).PadRight(9));
		}
		s.AppendLine();
		for (int y = m.GetLength(1) - 1; y >= 0; y--)
		{
			s.Append(("y" + y).PadRight(4));
			for (int x = 0; x < m.GetLength(0); x++)
			{
				var pos = new Vector2(x, y);
				SingleFloorScript tile = matrix.LoSFS.FirstOrDefault(t => t.HexagonPos == pos);
				CharacterBase unit = gm.ListOfCharacters.FirstOrDefault(c => c.CurrentPosOnTheMatrix == pos && c.gameObject.activeInHierarchy && !c.AmIAShadow);
				CharacterBase shadow = gm.CurrentCharShadow != null && gm.CurrentCharShadow.gameObject.activeInHierarchy ? gm.CurrentCharShadow.GetComponent<CharacterBase>() : null;
				string cell = tile == null ? "" : unit != null ? Unit(unit) + ":" + Mathf.CeilToInt(unit.characterStats.HP)
					: shadow != null && shadow.CurrentPosOnTheMatrix == pos ? "(" + Unit(shadow) + ")"
					: UnityEngine.Object.FindObjectsOfType<SAGEScript>().FirstOrDefault(a => a.CurrentPosOnTheMatrix == pos) is SAGEScript shard ? "Shard" + shard.LoadingTurns
					: gm.DeathCubes.Any(c => c != null && c.gameObject.activeInHierarchy && c.CurrentPosOnTheMatrix == pos) ? "Cube"
					: tile.HeightType > 0 ? "h" + tile.HeightType : ".";
				string mark = tile == null ? " " : tile.AttackCharOnMe ? "!" : tile.WalkOn ? "~" : " ";
				s.Append((cell + mark).PadRight(9));
			}
			s.AppendLine();
		}
		s.AppendLine("Queue: " + string.Join("  ", gm.GMActionList.Select(a => a.CB != null ? Unit(a.CB) + (a.EventBase != null && a.EventBase.ActionToDo != null ? "(" + a.EventBase.ActionToDo + ")" : "")
			: a.S4GE != null ? "Shard(" + a.S4GE.ST + ")" : "event")));
		string effects = string.Join("  ", UnityEngine.Object.FindObjectsOfType<UiInfoCanvas>().Where(p => p.EffectIcons.Any(i => i.gameObject.activeInHierarchy))
			.Select(p => Unit(p.Target.GetComponent<CharacterBase>()) + ": " + string.Join(", ", p.EffectIcons.Where(i => i.gameObject.activeInHierarchy).Select(i => i.sprite.name))));
		if (effects != "")
		{
			s.AppendLine("Effects (icons over the units): " + effects);
		}
		if (gm.GMActionList.Count > 0 && gm.GMActionList[0].CB != null)
		{
			CharacterBase cb = gm.GMActionList[0].CB;
			s.AppendLine("Turn: " + Unit(cb) + " " + (cb.Breed == CharacterBreed.Vessel || cb.Breed == CharacterBreed.EvilVessel ? cb.characterType.ToString() : cb.Breed.ToString())
				+ " (" + cb.PlayerType + ") at " + cb.CurrentPosOnTheMatrix.x + "," + cb.CurrentPosOnTheMatrix.y + (gm.currentTouchedCharacter == cb ? ", selected, mode " + gm.charUIMode : "")
				+ (cb.PlayerType == Players.enemy ? ", AI " + cb.AIstatetype : "")
				+ ", planned: " + (cb.GMaction.action.Count == 0 ? "nothing" : string.Join(", ", cb.GMaction.action.Select(a => a.CharState + " " + a.Position.x + "," + a.Position.y))));
		}
		s.AppendLine("Camera: " + CameraBScript.CameraPosState + " at " + Camera.main.transform.position);
		ActionMenuScript menu = ActionMenuScript.CurrentActionMenu;
		if (menu != null)
		{
			s.AppendLine("Menu (" + (menu.FirstMenuAnim.GetBool("InOut") ? "skill menu" : "first menu") + " shown): " + string.Join("  ", menu.GetComponentsInChildren<Button>(true).OrderBy(b => b.GetInstanceID()).Select(b =>
				b.name + (b.GetComponent<Image>() is Image icon && icon.sprite != null ? "<" + icon.sprite.name + ">" : "") + (!b.gameObject.activeInHierarchy ? "(hidden)" : !b.IsInteractable() ? "(off)" : "")
				+ (b.GetComponent<MenuButtonScript>() is MenuButtonScript m ? "[" + (b.name == "DoIt" ? m.ActMenuStatus.ToString() : m.FirstMenuStatus.ToString()) + "]" : ""))));
		}
		if (gm.matchEnded)
		{
			s.AppendLine("Result: " + (gm.WinImg.enabled ? "WIN" : "LOSE"));
		}
		return s.ToString();
	}

	/// <summary>
	/// A unit's short name: class (or breed) initial and side, e.g. S1 for the player's Soldier.
	/// </summary>
	static string Unit(CharacterBase cb)
	{
		string name = cb.Breed == CharacterBreed.Vessel || cb.Breed == CharacterBreed.EvilVessel ? cb.characterType.ToString() : cb.Breed.ToString();
		return name.Substring(0, 1) + (cb.PlayerType == Players.p1 ? "1" : "e");
	}
}
