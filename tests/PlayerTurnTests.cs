/*
 * Plays the player's turn in the Grassmere battle through Play's clicks and hex taps. It then
 * checks the planned actions, the action list behind the queue, popups, stats, saved PlayerPrefs
 * and the camera. Battle loads every test with seed 3 and the line-up in fixed queue order. It
 * returns only when the first unit heads the action list and, for a player's unit, that unit has
 * been picked and the camera has settled, so a test can click at once. Planned and Popups turn the
 * picked unit's plan and the visible hit popups into strings that asserts compare. The shown hit
 * chances, the critical hit and the roll counts all follow from that seed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The player's turn played as a player plays it, in the example's Grassmere battle: Move (twice), Act
/// with the preview, Undo and Back, Do it, hits and their sounds, death and death cubes, win and lose,
/// saved levels, tips and the zoom buttons.
/// </summary>
[Collection("Host")]
public class PlayerTurnTests
{
	/// <summary>
	/// The battle's manager. It is replaced after Restart, because the reloaded scene brings a new
	/// one.
	/// </summary>
	GameManagerScript gm;

	/// <summary>
	/// Loads Grassmere with this line-up (carried in as the world map does), the units acting in the
	/// order given (the stage's fixed queue places), and runs until the first one's turn.
	/// </summary>
	void Battle(params CharacterOnField[] lineUp)
	{
		gm = Play.Grassmere(3, lineUp.ToList(), new List<S4GEOnField>(), true);
		// The head of the action list is matched by the cell given for the first unit, within 8
		// seconds.
		Assert.True(Host.RunUntil(() => gm.IsGameStarted && gm.GMActionList.Count > 0 && gm.GMActionList[0].CB.CurrentPosOnTheMatrix == lineUp[0].HexPos, 8));
		if (lineUp[0].PlayerType == Players.p1)
		{
			Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter != null && !CameraBScript.CameraIsMoving, 4));
		}
	}

	static CharacterOnField P1(CharacterType type, int x, int y)
	{
		return BattleScene.Unit(Players.p1, CharacterBreed.Vessel, type, 1, x, y);
	}

	static CharacterOnField Enemy(CharacterType type, int x, int y)
	{
		return BattleScene.Unit(Players.enemy, CharacterBreed.EvilVessel, type, 1, x, y);
	}

	string Planned()
	{
		// Each planned step is written as State@x,y and joined by spaces, e.g. "Walk@3,4
		// Attack2@4,4". With no plan the result is "".
		return string.Join(" ", gm.currentTouchedCharacter.GMaction.action.Select(a => a.CharState + "@" + a.Position.x + "," + a.Position.y));
	}

	static List<string> Popups()
	{
		// Texts of the hit popups now shown, e.g. "CRIT" then the damage; hidden ones are left
		// out.
		return GameManagerScript.CurrentGameManager.ChildStats.Children.Where(c => c.Container.activeSelf).Select(c => c.TextUI.text).ToList();
	}

	[Fact]
	public void TheHeadOfTheQueueActsThenGoesToTheBackTurnAfterTurn()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7));
		CharacterBase player = At(4, 1), enemy = At(4, 7);
		List<QueueElementScript> slots = QueueListScript.CurrentQueueListManager.ListOfQueueElements;
		Assert.Equal(new[] { "Soldier", "Healer" }, slots.Where(s => s.gameObject.activeSelf).Select(s => s.NameText.text));
		Assert.Same(player, gm.currentTouchedCharacter);

		Click("Move");
		Tap(4, 2);
		Click("DoIt");
		// After the move the enemy heads the list, the player is at its back, and the queue's
		// slots follow the same order. The enemy's computer turn then gets 40 seconds to bring the
		// player back to the head.
		Assert.True(Host.RunUntil(() => gm.GMActionList[0].CB == enemy && enemy.GetComponent<CharacterAI>().CanIAct, 10));
		Assert.Equal(new[] { enemy, player }, gm.GMActionList.Select(a => a.CB));
		Assert.Equal(new[] { enemy, player }, slots.Where(s => s.gameObject.activeSelf).Select(s => s.Character));
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter == player && gm.GMActionList[0].CB == player, 40));
		Assert.Equal(new[] { player, enemy }, slots.Where(s => s.gameObject.activeSelf).Select(s => s.Character));
	}

	[Fact]
	public void MoveLightsTheReachableCellsAndATapInReachPlansAWalk()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7));
		Click("Move");
		List<Vector2> lit = Object.FindObjectsOfType<SingleFloorScript>().Where(t => t.WalkOn).Select(t => t.HexagonPos).ToList();
		// Both lists are sorted by x then by y, so the lit cells must equal the menu's movement
		// range as a set, whatever their order.
		Assert.Equal(gm.AMS.MovementRange.OrderBy(v => v.x).ThenBy(v => v.y), lit.OrderBy(v => v.x).ThenBy(v => v.y));
		Assert.Contains(new Vector2(4, 4), lit);

		// (4,5) is out of reach from (4,1), so the tap plans nothing and shows no shadow. (4,4)
		// plans a walk, puts the shadow there and enables Do it.
		Tap(4, 5);
		Assert.Equal("", Planned());
		Assert.Null(gm.CurrentCharShadow);
		Tap(4, 4);
		Assert.Equal("Walk@4,4", Planned());
		Assert.True(gm.CurrentCharShadow.gameObject.activeSelf);
		Assert.Equal(new Vector2(4, 4), gm.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);
		Assert.True(gm.AMS.DoItAnim.GetComponent<Button>().interactable);
	}

	[Fact]
	public void ASecondMoveReplacesThePlannedWalkWithinTheUnitsRangeFromItsOwnCell()
	{
		Battle(P1(CharacterType.Mystic, 3, 1), Enemy(CharacterType.Healer, 8, 4));
		Click("Move");
		Tap(3, 4);
		// The second Move is measured from the Mystic's own cell (3,1), not from the planned
		// (3,4). (3,7) is refused and the first walk is kept, while (2,2) replaces it.
		Click("Move");
		Tap(3, 7);
		Assert.Equal("Walk@3,4", Planned());
		Tap(2, 2);
		Assert.Equal("Walk@2,2", Planned());
	}

	[Fact]
	public void ActPlansAnAttackAndPreviewsDamageAndAHitChanceThatDependsOnTheSide()
	{
		Battle(P1(CharacterType.Mystic, 4, 2), Enemy(CharacterType.Soldier, 4, 4), Enemy(CharacterType.Healer, 0, 0));
		CharacterBase mystic = gm.currentTouchedCharacter;
		InfoCanvasScript info = InfoCanvasScript.CurrentInfoCanvas;
		Click("Act");
		Assert.True(gm.GetSingleFloorScriptOfExagonFromXY(new Vector2(4, 4)).AttackCharOnMe);
		Tap(4, 4);
		Assert.Equal("Attack2@4,4", Planned());
		Assert.True(info.VSPanel.activeSelf);
		Assert.Equal("Soldier", info.TargetNameText.text);
		// The Mystic's attack is Attack2, and the damage preview is minus the whole part of its
		// MagicDamageHealing.
		Assert.Equal("-" + (int)mystic.characterStats.MagicDamageHealing, info.DamageText.text);
		// From behind-left of the enemy (facing FrontL) the dodge is 4 + 0.3 * Intelligence 6.
		Assert.Equal("94%", info.HitChanceText.text);

		// Planned from its front-left neighbour instead, the cell it faces, the dodge is 10 + 1.8.
		Click("Undo");
		// Undo removed the lone attack, so the plan is rebuilt as a walk followed by the same
		// attack.
		Click("Move");
		Tap(3, 4);
		Click("Act");
		Tap(4, 4);
		Assert.Equal("Walk@3,4 Attack2@4,4", Planned());
		// 100 minus a dodge of 11.8 is 88.2, shown as 88%; the 94% above is 100 minus 5.8.
		Assert.Equal("88%", info.HitChanceText.text);
	}

	/// <summary>
	/// The preview's side of the target, and the side the hit lands on, is the side the attacker
	/// stands on, turned by the way the target faces (HexSideType's sides go round the hex in order).
	/// </summary>
	[Fact]
	public void ThePreviewAndTheHitTakeTheAttackersSideTurnedByTheTargetsFacing()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7));
		CharacterBase unit = At(4, 7);
		// 3 target cells × 6 facings × 6 attacker sides gives 108 cases. The attacker stands on
		// the target's neighbour on side from. Both ways of working out the struck side must give
		// (from − facing + 6) % 6; for example, from 1 facing 3 gives 4. The +6 keeps the result
		// in 0–5, because C#'s % keeps the sign of a negative left side.
		foreach (int x in new[] { 3, 4, 5 })
		{
			SingleFloorScript target = gm.GetSingleFloorScriptOfExagonFromXY(new Vector2(x, 4));
			for (int facing = 0; facing < 6; facing++)
			{
				for (int from = 0; from < 6; from++)
				{
					Vector2 attacker = target.GetBrotherDir((HexSideType)from);
					// The unit at (4,7) only lends its facing: FromWhereAmIAttacked turns the raw
					// direction by CurrentSide, so CurrentSide is set on every pass.
					unit.CurrentSide = (HexSideType)facing;
					Assert.Equal((HexSideType)((from - facing + 6) % 6), gm.GetHexDirectionRespectTarget(target.HexagonPos, attacker, (HexSideType)facing));
					Assert.Equal((HexSideType)((from - facing + 6) % 6), unit.FromWhereAmIAttacked(gm.GetHexDirection(target.HexagonPos, attacker)));
				}
			}
		}
	}

	[Fact]
	public void UndoRemovesTheLastPlannedActionAndBackLeavesTheSkillMenu()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 4), Enemy(CharacterType.Healer, 0, 0));
		ActionMenuScript menu = gm.AMS;
		Click("Move");
		Tap(4, 3);
		Click("Act");
		Tap(4, 4);
		Assert.Equal("Walk@4,3 Attack1@4,4", Planned());
		Assert.Equal(UIFirstMenuStatus.MoveToAct, menu.ActAnim.FirstMenuStatus);

		// Each Undo drops only the last step. The first takes off the attack: Act's button goes
		// back and Move's stays out. The second takes off the walk, which also removes the shadow,
		// hides Back and clears Do it. The leftover shadows then fade within 4 seconds.
		Click("Undo");
		Assert.Equal("Walk@4,3", Planned());
		Assert.Equal(UIFirstMenuStatus.MoveToOrigin, menu.ActAnim.FirstMenuStatus);
		Assert.Equal(UIFirstMenuStatus.MoveToAct, menu.MoveAnim.FirstMenuStatus);
		Assert.NotNull(gm.CurrentCharShadow);

		Click("Undo");
		Assert.Equal("", Planned());
		Assert.Null(gm.CurrentCharShadow);
		Assert.Equal(UIFirstMenuStatus.MoveToOrigin, menu.MoveAnim.FirstMenuStatus);
		Assert.Equal(UIActMenuStatus.NotActive, menu.DoItAnim.ActMenuStatus);
		Assert.False(menu.BackBtn.gameObject.activeSelf);
		Assert.True(Host.RunUntil(() => !gm.Shadows.Any(s => s.gameObject.activeSelf), 4));

		// Skills opens the first-menu animation (its InOut bool set), and Back closes it again.
		Click("Skills");
		Assert.True(menu.FirstMenuAnim.GetBool("InOut"));
		Click("Back");
		Assert.False(menu.FirstMenuAnim.GetBool("InOut"));
	}

	[Fact]
	public void DoItWalksCellByCellThenAttacksAndTheNextUnitStarts()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 5), Enemy(CharacterType.Healer, 0, 0));
		CharacterBase soldier = gm.currentTouchedCharacter, target = At(4, 5);
		Click("Move");
		Tap(4, 4);
		Click("Act");
		Tap(4, 5);
		Click("DoIt");

		var cells = new List<Vector2> { soldier.CurrentPosOnTheMatrix };
		// Each frame the lambda records a new cell as soon as the Soldier's position changes. It
		// checks that the board marks the new cell as holding a character and has freed the one
		// before, so the unit moves one cell at a time. It stops once a popup shows, which is when
		// the hit has landed.
		Assert.True(Host.RunUntil(() =>
		{
			if (soldier.CurrentPosOnTheMatrix != cells.Last())
			{
				cells.Add(soldier.CurrentPosOnTheMatrix);
				Assert.Equal(MatrixElement.Character, gm.GetMatrixElementInPos(cells.Last()));
				Assert.Equal(MatrixElement.None, gm.GetMatrixElementInPos(cells[cells.Count - 2]));
			}
			return Popups().Count > 0;
		}, 20));
		Assert.Equal(new[] { new Vector2(4, 1), new Vector2(4, 2), new Vector2(4, 3), new Vector2(4, 4) }, cells);
		// The popup shows this loss negated and cut to an int.
		float lost = target.characterStats.BaseHP - target.characterStats.HP;
		Assert.True(lost > 0);
		// Struck from behind-left (the Healer faces FrontL), the hit is critical with this seed.
		Assert.Equal(new[] { "CRIT", ((int)-lost).ToString() }, Popups());
		Assert.True(Host.RunUntil(() => gm.GMActionList[0].CB == target && gm.GMActionList.Last().CB == soldier, 6));
	}

	[Fact]
	public void AHitFromBehindIsCriticalMoreOftenAndDefendedOrDodgedLessOften()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Soldier, 4, 4), Enemy(CharacterType.Healer, 0, 0));
		CharacterBase attacker = gm.currentTouchedCharacter, target = At(4, 4);
		// Strikes the target 1000 times with 20 damage from the side facing that cell, restoring
		// its HP before each hit. A hit that took nothing counts as missed, and one that took more
		// than 30 counts as critical.
		int[] Rolls(Vector2 from)
		{
			HexSideType side = gm.GetHexDirection(target.CurrentPosOnTheMatrix, from);
			int missed = 0, critical = 0;
			for (int i = 0; i < 1000; i++)
			{
				target.characterStats.HP = target.characterStats.BaseHP;
				target.UnderPhysicalAttack(attacker.transform, 20, side, true);
				float lost = target.characterStats.BaseHP - target.characterStats.HP;
				missed += lost == 0 ? 1 : 0;
				critical += lost > 30 ? 1 : 0;
			}
			return new[] { missed, critical };
		}
		// The enemy faces FrontL: from the cell above it hits its FrontR side, from below its BackL.
		int[] front = Rolls(new Vector2(4, 5)), back = Rolls(new Vector2(4, 3));
		// From behind there must be fewer misses and more criticals. On failure the message lists
		// front misses, front criticals, back misses and back criticals.
		Assert.True(front[0] > back[0] && front[1] < back[1], string.Join(",", front.Concat(back)));
	}

	[Fact]
	public void AHitThatLeavesExactlyZeroHPIsAKill()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Soldier, 4, 4), Enemy(CharacterType.Healer, 0, 0));
		CharacterBase attacker = gm.currentTouchedCharacter, target = At(4, 4);
		// The loop ends on the first hit that lands, which from 1 HP must leave exactly 0; the
		// returned flag then has to report the kill.
		target.characterStats.HP = 1;
		bool killed;
		// A hit that gets through takes at least 1 HP; one defended or dodged takes none.
		do
		{
			killed = target.UnderPhysicalAttack(attacker.transform, 0, HexSideType.Front);
		}
		while (target.characterStats.HP == 1);
		Assert.Equal(0, target.characterStats.HP);
		Assert.True(killed);
	}

	[Fact]
	public void ADefendedHitPlaysTheDefendSoundAndADodgedOneTheDodgeSound()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Soldier, 4, 4), Enemy(CharacterType.Healer, 0, 0));
		CharacterBase attacker = gm.currentTouchedCharacter, target = At(4, 4);
		var heard = new HashSet<string>();
		// Each of the 300 front hits runs on a fresh FMOD history. A DEF or DODGE popup is paired
		// with the path of the first one-shot played. Popups are then hidden and HP restored, so
		// each pass sees only its own hit. The set must end with exactly the two pairs.
		for (int i = 0; i < 300; i++)
		{
			FMODUnity.RuntimeManager.Reset();
			target.UnderPhysicalAttack(attacker.transform, 20, HexSideType.Front, true);
			heard.UnionWith(Popups().Where(p => p == "DEF" || p == "DODGE").Select(p => p + " " + FMODUnity.RuntimeManager.History.First(a => a.Action == "oneshot").Path));
			gm.ChildStats.Children.ForEach(c => c.Container.SetActive(false));
			target.characterStats.HP = target.characterStats.BaseHP;
		}
		Assert.Equal(new[] { "DEF event:/SFX/Defend", "DODGE event:/SFX/Dodge" }, heard.OrderBy(h => h));
	}

	[Fact]
	public void AUnitAtZeroHPLeavesTheQueueAndADeathCubeThatOneHitBreaks()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 2), Enemy(CharacterType.Healer, 0, 0));
		CharacterBase dying = At(4, 2);
		// 1000 magic damage takes the Healer to zero. Within 3 seconds it is inactive and gone
		// from the unit list and the action list, leaving two queue slots and a death cube on its
		// cell.
		dying.characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => !dying.gameObject.activeSelf, 3));
		Assert.DoesNotContain(dying, gm.ListOfCharacters);
		Assert.DoesNotContain(gm.GMActionList, a => a.CB == dying);
		Assert.Equal(2, QueueListScript.CurrentQueueListManager.ListOfQueueElements.Count(s => s.gameObject.activeSelf));
		Assert.Equal(MatrixElement.DeathCube, gm.GetMatrixElementInPos(new Vector2(4, 2)));
		DeadCubeScript cube = Assert.Single(gm.DeathCubes);
		Assert.Equal(new Vector2(4, 2), cube.CurrentPosOnTheMatrix);

		// The Soldier attacks the cube's cell; one hit clears the cube and frees the cell.
		Click("Act");
		Tap(4, 2);
		Click("DoIt");
		Assert.True(Host.RunUntil(() => !cube.gameObject.activeSelf, 6));
		Assert.Equal(MatrixElement.None, gm.GetMatrixElementInPos(new Vector2(4, 2)));
	}

	[Fact]
	public void KillingEveryEnemyWinsUnlocksTheNextStageAndTheButtonsLoadTheirScenes()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7));
		// Set after loading, so the win's effect shows as a rise to 2.
		PlayerPrefs.SetInt("Level", 1);
		Assert.Contains(FMODUnity.RuntimeManager.Active, e => e.Path.StartsWith("event:/Music/"));
		At(4, 7).characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => gm.matchEnded, 1));
		// The music that played from the start stops on the win, and the feedback panel only
		// appears after about two more seconds.
		Assert.True(gm.WinImg.enabled && !gm.LoseImg.enabled && gm.WinLoseCanvas.alpha == 1);
		Assert.DoesNotContain(FMODUnity.RuntimeManager.Active, e => e.Path.StartsWith("event:/Music/"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		Assert.False(gm.FeedbackPanel.activeSelf);
		Host.Run(2.1f);
		Assert.True(gm.FeedbackPanel.activeSelf);

		// Restart loads a new Grassmere with a new manager whose match has not ended. A second win
		// followed by MainMenu returns to the world map.
		Click("Restart");
		Assert.Equal("Grassmere", SceneManager.GetActiveScene().name);
		Assert.NotSame(gm, GameManagerScript.CurrentGameManager);
		Assert.False(GameManagerScript.CurrentGameManager.matchEnded);
		gm = GameManagerScript.CurrentGameManager;
		Assert.True(Host.RunUntil(() => gm.IsGameStarted, 7));
		At(4, 7).characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => gm.FeedbackPanel.activeSelf, 3));
		Click("MainMenu");
		Assert.Equal("WorldmapExpanded", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LosingEveryPlayerUnitShowsTheLoseBannerAndUnlocksNothing()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), P1(CharacterType.Mystic, 3, 1), Enemy(CharacterType.Healer, 4, 7));
		PlayerPrefs.SetInt("Level", 1);
		// With one player's unit left the match goes on. Only the second death ends it, with the
		// lose banner shown and the saved Level unchanged.
		At(3, 1).characterStats.DefendMagicDamage(1000);
		Host.Run(1.5f);
		Assert.False(gm.matchEnded);
		At(4, 1).characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => gm.matchEnded, 1));
		Assert.True(gm.LoseImg.enabled && !gm.WinImg.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
		Assert.True(Host.RunUntil(() => gm.FeedbackPanel.activeSelf, 2.5f));
	}

	[Fact]
	public void AnAttackAndAKillEarnALevelThatAWinSavesAndOnlyThePlayersUnitStartsTheNextBattleAt()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 2), Enemy(CharacterType.Soldier, 0, 0));
		CharacterBase soldier = gm.currentTouchedCharacter, healer = At(4, 2);
		// At 1 HP the Healer dies to the Soldier's attack, and killing the enemy at (0,0) then
		// wins.
		healer.characterStats.HP = 1;
		Click("Act");
		Tap(4, 2);
		Click("DoIt");
		Assert.True(Host.RunUntil(() => !healer.gameObject.activeSelf, 10));
		At(0, 0).characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => gm.matchEnded, 3));
		// The attack and the kill of a level 1 foe earn 2 points: past the first threshold, 1.1 (the
		// class's LevelUpFactor), which then grows by that factor.
		SaveClassObject saved = Utils.DeserializeFromString<SaveClassObject>(PlayerPrefs.GetString("Soldier"));
		// 2 points less the threshold 1.1 leaves 0.9, and the next threshold is 1.1 × 1.1 = 1.21.
		// The values are rounded to 3 places to drop float noise.
		Assert.Equal(new[] { 2, 0.9f, 1.21f }, new[] { saved.Level, saved.LevelPoints, saved.NextLevelPoints }.Select(v => (float)System.Math.Round(v, 3)));

		float hp = soldier.characterStats.BaseHP, power = soldier.characterStats.Power;
		Host.Run(2.1f);
		Click("Restart");
		gm = GameManagerScript.CurrentGameManager;
		Assert.True(Host.RunUntil(() => gm.currentTouchedCharacter != null && !CameraBScript.CameraIsMoving, 12));
		CharacterStats stats = gm.currentTouchedCharacter.characterStats;
		// The enemy at (0,0) is a Soldier too, yet after the restart only the player's Soldier
		// starts at level 2, with more HP and Power.
		Assert.True(stats.SOC.Level == 2 && stats.BaseHP > hp && stats.Power > power && At(0, 0).characterStats.SOC.Level == 1);
		Assert.Equal("Lv 2", InfoCanvasScript.CurrentInfoCanvas.CharLevelText.text);
	}

	[Fact]
	public void TipsShowAsTheBattleReachesThem()
	{
		var shown = new List<string>();
		Debug.Output = null;
		// Hooked before Battle so the first tips are caught; finally unhooks it even if a wait
		// fails.
		Application.logMessageReceived += Collect;
		try
		{
			Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7));
			Click("Move");
			Host.Run(16);
		}
		finally
		{
			Application.logMessageReceived -= Collect;
		}
		// Tips in the order of their log lines, over the Move click and 16 seconds; MOVE is the
		// tip left open.
		Assert.Equal(new[] { "QUEUE", "ACTIONS", "SOLDIER", "MOVE" }, shown);
		Assert.True(UICanvasTipManager.Instance.ListOfTips.Single(t => t.isOpen).Tip.TipType == TipsType.MOVE);

		void Collect(string message, string stack, LogType type)
		{
			if (message.Contains("Tip "))
			{
				// Keeps the text after "Tip " up to the first colon, so "... Tip MOVE: ..." gives
				// "MOVE".
				shown.Add(message.Substring(message.IndexOf("Tip ") + 4).Split(':')[0]);
			}
		}
	}

	/// <summary>
	/// The QUEUE tip is the open one from the scene's start, so the tips canvas opens on it at once.
	/// </summary>
	[Fact]
	public void OpenTipsBeforeAnyTipHasShownShowsTheQueueTip()
	{
		// Calls Play.Grassmere directly, without Battle's waits, so the tips button is clicked
		// right after the load.
		Play.Grassmere(3, new List<CharacterOnField> { P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7) }, new List<S4GEOnField>(), true);
		Click("OpenTips");
		Assert.Equal("The queue at the top shows who acts next.", UICanvasTipManager.Instance.TipText.text);
	}

	[Fact]
	public void ZoomButtonsStepTheCameraThroughItsStates()
	{
		Battle(P1(CharacterType.Soldier, 4, 1), Enemy(CharacterType.Healer, 4, 7));
		CharacterBase soldier = gm.currentTouchedCharacter;
		var states = new List<CharacterCameraState>();
		// The camera state is read after each click, once the camera has stopped. ZoomIn after
		// TopView goes back to Base, and the camera ends at BaseTransform.
		foreach (string button in new[] { "ZoomOut", "ZoomOut", "ZoomOut", "ZoomOut", "ZoomOut", "ZoomIn", "TopView", "ZoomIn" })
		{
			Click(button);
			Assert.True(Host.RunUntil(() => !CameraBScript.CameraIsMoving, 3));
			states.Add(soldier.CameraState);
			if (button == "TopView")
			{
				// Straight above the board's middle cell.
				Vector3 centre = gm.GetTransformOfExagonFromXY(new Vector2(4, 4)).position;
				// Only x and z are compared, so the camera's height does not matter.
				Assert.Equal(new Vector2(centre.x, centre.z), new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.z));
			}
		}
		Assert.Equal(new[] { CharacterCameraState.Range1, CharacterCameraState.Range2, CharacterCameraState.Range3, CharacterCameraState.Base, CharacterCameraState.Base,
			CharacterCameraState.Range3, CharacterCameraState.Top, CharacterCameraState.Base }, states);
		Assert.Equal(Camera.main.GetComponent<CameraBScript>().BaseTransform.position, Camera.main.transform.position);
	}
}
