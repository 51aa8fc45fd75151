/*
 * Plays the class skills in the Grassmere battle through the skill menu. It checks their effects
 * on HP, stats, positions, the board matrix, the queue and each unit's SEBSList of effects. xUnit
 * builds a new instance per test, so the constructor's log hook and Dispose bracket exactly one
 * test, and any error or exception logged in between fails it. Battle uses seed 1 and loads the
 * line-up without fixed places, then rebuilds the action list and its queue display from the
 * listed cells. DoIt and PassTurn each wait for the next turn, so counting their calls counts the
 * turns that effects tick down on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Skills played as a player plays them in the example's Grassmere battle (Skills, a skill button, a
/// tap on the target, Do it), then their effect on the units they touch, its turns and its end.
/// The line-up comes in through LevelGeneratorScript, as from the world map; the queue is set to the
/// units a test needs (enemies left out never act, so no computer turn runs) and their skills are
/// charged, unless said otherwise.
/// </summary>
[Collection("Host")]
public class SkillTests : IDisposable
{
	GameManagerScript gm;
	/// <summary>
	/// Message and stack trace of each error or exception logged during the test.
	/// </summary>
	readonly List<string> errors = new List<string>();

	public SkillTests()
	{
		Application.logMessageReceived += OnLog;
	}

	/// <summary>
	/// No test may leave an error or exception in the game's log.
	/// </summary>
	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		// A failure here lists every logged error, one per line.
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	void OnLog(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
		{
			errors.Add(message + stackTrace);
		}
	}

	/// <summary>
	/// Soldier (4,3), Healer (4,2), Mystic (3,2) and Trickster (5,2) with their class skills; the
	/// enemy Soldier (4,4) in front of them, the enemy Healer far behind (4,7).
	/// </summary>
	static List<CharacterOnField> LineUp(params SkillsType[] soldierSkills)
	{
		// Without soldier skills given, the Soldier gets its class's four. The tests read 150 as a
		// level-1 Soldier's full HP.
		return new List<CharacterOnField>
		{
			BattleScene.Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 1, 4, 3, soldierSkills.Length > 0 ? soldierSkills : new[] { SkillsType.Bash, SkillsType.Cripple, SkillsType.Charge, SkillsType.Protect }),
			BattleScene.Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Healer, 1, 4, 2, SkillsType.Heal, SkillsType.Justice, SkillsType.Haste, SkillsType.Holy),
			BattleScene.Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Mystic, 1, 3, 2, SkillsType.Poison, SkillsType.Slow, SkillsType.Vanish, SkillsType.Frost),
			BattleScene.Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Trickster, 1, 5, 2, SkillsType.Wound, SkillsType.Trick, SkillsType.Trap, SkillsType.Shadow),
			BattleScene.Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 1, 4, 4, SkillsType.Bash, SkillsType.Cripple, SkillsType.Charge, SkillsType.Protect),
			BattleScene.Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, 1, 4, 7, SkillsType.Heal, SkillsType.Justice, SkillsType.Haste, SkillsType.Holy),
		};
	}

	/// <summary>
	/// Loads Grassmere with the line-up; once the queue is made it holds the units on these cells in
	/// this order; runs until the first one's turn.
	/// </summary>
	void Battle(List<CharacterOnField> lineUp, bool charged, params (int x, int y)[] queue)
	{
		gm = Play.Grassmere(1, lineUp, new List<S4GEOnField>(), false);
		// Waits until every unit has an entry, so the rebuild below can find each one.
		Assert.True(Host.RunUntil(() => gm.GMActionList.Count == lineUp.Count, 1));
		// Keeps only the units on the given cells, in that order, and units left out never get a
		// turn. A cell whose unit has no entry makes First throw.
		gm.GMActionList = queue.Select(c => gm.GMActionList.First(a => a.CB == At(c.x, c.y))).ToList();
		// Rebuilds the queue display from the new list so its slots match.
		QueueListScript.CurrentQueueListManager.GenerateQueueList(gm.GMActionList);
		if (charged)
		{
			gm.ListOfCharacters.ForEach(cb => cb.Skill1CoolDown = cb.Skill2CoolDown = cb.Skill3CoolDown = cb.Skill4CoolDown = 4);
		}
		Assert.True(Host.RunUntil(() => gm.IsGameStarted && gm.currentTouchedCharacter == gm.GMActionList[0].CB, 10));
	}

	/// <summary>
	/// A tap on the cell, and a tenth of a second for what it starts.
	/// </summary>
	static void Tap(int x, int y)
	{
		Play.Tap(x, y);
		Host.Run(0.1f);
	}

	/// <summary>
	/// Skills, the skill's button, then a tap on the target cell (none for a skill on oneself).
	/// </summary>
	static void Skill(int slot, int x = -1, int y = -1)
	{
		Click("Skills");
		Click("Skill" + slot);
		if (x >= 0)
		{
			Tap(x, y);
		}
	}

	/// <summary>
	/// Do it, then on to the next turn.
	/// </summary>
	void DoIt()
	{
		Click("DoIt");
		// Next waits up to 30 seconds for the turn counter to grow.
		Next(30);
	}

	/// <summary>
	/// The player's unit ends its turn with an attack on an empty cell beside it.
	/// </summary>
	void PassTurn()
	{
		Click("Act");
		// Takes any cell lit for attack with nothing on it; First throws if every such cell is
		// taken.
		SingleFloorScript cell = UnityEngine.Object.FindObjectsOfType<SingleFloorScript>().First(c => c.AttackCharOnMe && gm.GetMatrixElementInPos(c.HexagonPos) == MatrixElement.None);
		Tap((int)cell.HexagonPos.x, (int)cell.HexagonPos.y);
		DoIt();
	}

	static StatsEffectBySkill Effect(CharacterBase cb, SkillsType skill)
	{
		// Null when the unit has no effect from that skill; if there are several, the first.
		return cb.SEBSList.FirstOrDefault(e => e.SType == skill);
	}

	List<CharacterBase> Queue()
	{
		return gm.GMActionList.Select(a => a.CB).ToList();
	}

	[Fact]
	public void SkillMenuLocksASkillOnCooldownAndItCountsBackUpTurnByTurn()
	{
		// Without charging, all four buttons start locked. With the Soldier and the Healer queued,
		// each pair of passes is one round, and after it only Bash is usable. Using Bash sets its
		// counter to 0 and relocks it, while a round later Cripple and Charge have come free.
		Battle(LineUp(), false, (4, 3), (4, 2));
		CharacterBase soldier = At(4, 3);
		string[] icons = { "Bash", "Cripple", "Charge", "Protect" };

		Click("Skills");
		for (int i = 0; i < 4; i++)
		{
			Button button = ButtonNamed("Skill" + (i + 1));
			Assert.Equal(icons[i], button.GetComponent<Image>().sprite.name);
			Assert.False(button.IsInteractable());
		}
		Click("Back");
		PassTurn();
		PassTurn();

		Click("Skills");
		Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(1, 4).Select(i => ButtonNamed("Skill" + i).IsInteractable()));
		Click("Skill1");
		Tap(4, 4);
		DoIt();
		Assert.Equal(0, soldier.Skill1CoolDown);
		PassTurn();

		Click("Skills");
		Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(1, 4).Select(i => ButtonNamed("Skill" + i).IsInteractable()));
	}

	[Fact]
	public void SoldierBashPushesBackCrippleDelaysAndProtectCoversTheAlliesForThreeTurns()
	{
		Battle(LineUp(), true, (4, 3), (5, 2), (4, 2));
		CharacterBase soldier = At(4, 3), trickster = At(5, 2), healer = At(4, 2), mystic = At(3, 2), enemy = At(4, 4);

		// Cripple on the Trickster at (5,2), Bash on the enemy, Protect for the caster's allies.
		// Bash pushes the enemy two cells to (4,6), and the Crippled Trickster falls behind the
		// Healer.
		Skill(2, 5, 2);
		Skill(1, 4, 4);
		Skill(4);
		DoIt();
		Assert.Same(enemy, At(4, 6));
		Assert.Equal(MatrixElement.None, gm.GetMatrixElementInPos(new Vector2(4, 4)));
		Assert.Equal(new[] { healer, trickster, soldier }, Queue());
		foreach (CharacterBase ally in new[] { trickster, healer, mystic })
		{
			Assert.Equal(3, Effect(ally, SkillsType.Protect).Turns);
			Assert.Same(soldier, ally.ProtectCaster);
		}
		Assert.Null(Effect(soldier, SkillsType.Protect));

		// The Healer heads the queue after Do it, so each loop's first pass is the Healer's own
		// turn. Its Protect count falls 3 → 2 → 1 and is gone after the third such turn.
		foreach (int turnsLeft in new[] { 2, 1 })
		{
			PassTurn();
			Assert.Equal(turnsLeft, Effect(healer, SkillsType.Protect).Turns);
			PassTurn();
			PassTurn();
		}
		PassTurn();
		Assert.Null(Effect(healer, SkillsType.Protect));
	}

	[Fact]
	public void ChargeShowsTheShadowWhereItEndsAndRunsThroughTheLine()
	{
		Battle(LineUp(), true, (4, 3));
		CharacterBase soldier = At(4, 3), enemy = At(4, 4);

		// Charge aimed past the enemy, at (4,5), plans the shadow on that cell; Undo clears both
		// the shadow and the plan.
		Skill(3, 4, 5);
		Assert.True(gm.CurrentCharShadow.gameObject.activeSelf);
		Assert.Equal(new Vector2(4, 5), gm.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);
		Click("Undo");
		Assert.Null(gm.CurrentCharShadow);
		Assert.Empty(soldier.GMaction.action);

		Skill(3, 4, 5);
		DoIt();
		Assert.Same(soldier, At(4, 5));
		Assert.Equal(MatrixElement.None, gm.GetMatrixElementInPos(new Vector2(4, 3)));
		// Once played, the Soldier ends on (4,5) and (4,3) is free. The enemy it ran through loses
		// the Soldier's PhysicalDamage from 150.
		Assert.Equal(150 - soldier.characterStats.PhysicalDamage, enemy.characterStats.HP);
	}

	[Fact]
	public void TricksterWoundBleedsTrapHoldsAndShadowMakesAttacksMissTillTheyWearOff()
	{
		Battle(LineUp(), true, (5, 2), (4, 3));
		CharacterBase trickster = At(5, 2), soldier = At(4, 3);
		// One bleed tick is a third of the Trickster's PhysicalDamage.
		float bleed = trickster.characterStats.PhysicalDamage / 3;

		// Wound and Trap go on the allied Soldier and Shadow on the Trickster itself. At cast the
		// Soldier loses no HP and its moving range drops to 0.
		Skill(1, 4, 3);
		Skill(3, 4, 3);
		Skill(4);
		DoIt();
		Assert.Equal(150, soldier.characterStats.HP);
		Assert.Equal(0, soldier.characterStats.MovingRange);
		Assert.True(trickster.isSkill4Shadow);

		Click("Move");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SingleFloorScript>(), c => c.WalkOn);
		// The Soldier's own attack on the Trickster, after which the first bleed tick lands.
		Click("Act");
		Tap(5, 2);
		DoIt();
		Assert.Equal(110, trickster.characterStats.HP);
		Assert.Equal(150 - bleed, soldier.characterStats.HP, 3);

		// The queue is Trickster then Soldier, so passes alternate. Shadow ends on the Trickster's
		// next turn and Trap after the Soldier's. The bleed has ticked three times in all when
		// Wound runs out.
		PassTurn();
		Assert.False(trickster.isSkill4Shadow);
		PassTurn();
		Assert.Equal(soldier.characterStats.baseCharInfo.MovingRange, soldier.characterStats.MovingRange);
		Assert.Equal(150 - 2 * bleed, soldier.characterStats.HP, 3);
		for (int i = 0; i < 4; i++)
		{
			PassTurn();
		}
		Assert.Null(Effect(soldier, SkillsType.Wound));
		Assert.Equal(150 - 3 * bleed, soldier.characterStats.HP, 3);
	}

	[Fact]
	public void TrapOnAnEmptyCellMissesAndItsCastEndsAsOnAHit()
	{
		Battle(LineUp(), true, (5, 2));
		Skill(3, 5, 3);
		DoIt();
		Host.Run(3);
		Assert.DoesNotContain(ParticlesSystemPool.Instance.CastParticles, p => p.name == "Trap" && p.gameObject.activeSelf);
	}

	[Fact]
	public void TrickSwapsAtOnceOnTheBoardIsUndoneByUndoAndHappensWhenPlayed()
	{
		Battle(LineUp(), true, (5, 2));
		CharacterBase trickster = At(5, 2), enemy = At(4, 4);

		// Trick swaps the two units on the board as soon as it is planned, before Do it.
		Skill(2, 4, 4);
		Assert.Same(trickster, At(4, 4));
		Assert.Same(enemy, At(5, 2));
		Click("Undo");
		Assert.Same(trickster, At(5, 2));
		Assert.Same(enemy, At(4, 4));

		Skill(2, 4, 4);
		DoIt();
		Assert.Same(trickster, At(4, 4));
		Assert.Same(enemy, At(5, 2));
		Assert.Equal(MatrixElement.Character, gm.GetMatrixElementInPos(new Vector2(5, 2)));
	}

	[Fact]
	public void HealerHolyHealJusticeAndHasteReachTheirUnitsAndWearOffAtTheirTurnsEnd()
	{
		Battle(LineUp(), true, (4, 2), (3, 2), (5, 2), (4, 3));
		CharacterBase healer = At(4, 2), soldier = At(4, 3), mystic = At(3, 2), trickster = At(5, 2), enemy = At(4, 4);
		float power = healer.characterStats.MagicDamageHealing;
		soldier.characterStats.HP = 50;

		// Holy, then Heal on the Healer's own cell, Justice on the enemy and Haste on the Soldier,
		// all in one turn. The expected HP values are built from MagicDamageHealing: the Healer
		// ends at 1 plus one heal and the enemy loses three times it. Haste moves the Soldier to
		// the head of the queue.
		Skill(4);
		Skill(1, 4, 2);
		Skill(2, 4, 4);
		Skill(3, 4, 3);
		DoIt();
		Assert.Equal(1 + power, healer.characterStats.HP);
		Assert.Equal(150 - 3 * power, enemy.characterStats.HP);
		Assert.Equal(50 + power + enemy.characterStats.MagicDamageHealing / 2 / 3, soldier.characterStats.HP, 3);
		Assert.Equal(new[] { soldier, mystic, trickster, healer }, Queue());

		PassTurn();
		// After the Soldier's own turn none of its effects remain.
		Assert.Empty(soldier.SEBSList);
	}

	[Fact]
	public void MysticSlowDelaysVanishMovesAwayAndPoisonBitesEachTurnForFourTurns()
	{
		Battle(LineUp(), true, (3, 2), (4, 3), (5, 2));
		CharacterBase mystic = At(3, 2), soldier = At(4, 3), trickster = At(5, 2), enemy = At(4, 4);

		// Slow puts the Soldier behind the Trickster. Vanish moves the enemy to another cell,
		// which the board records. Poison is cast on the Mystic's own cell.
		Skill(2, 4, 3);
		Skill(3, 4, 4);
		Skill(1, 3, 2);
		DoIt();
		Assert.Equal(new[] { trickster, soldier, mystic }, Queue());
		Assert.NotEqual(new Vector2(4, 4), enemy.CurrentPosOnTheMatrix);
		Assert.Same(enemy, gm.GetCharBaseFromPos(enemy.CurrentPosOnTheMatrix));
		Assert.Equal(MatrixElement.None, gm.GetMatrixElementInPos(new Vector2(4, 4)));
		Assert.Equal(81, mystic.characterStats.HP, 3);

		// Nine passes over the three-unit queue make three rounds. By their end Poison has run
		// out, and the HP is 100 × 0.9 four times, 65.61.
		for (int i = 0; i < 9; i++)
		{
			PassTurn();
		}
		Assert.Null(Effect(mystic, SkillsType.Poison));
		Assert.Equal(100 * 0.9f * 0.9f * 0.9f * 0.9f, mystic.characterStats.HP, 3);
	}

	[Fact]
	public void FrostJoinsTheQueueAndStrikesTheAreaWhenItComesUp()
	{
		Battle(LineUp(), true, (3, 2), (4, 2), (5, 2), (4, 3));
		CharacterBase mystic = At(3, 2), soldier = At(4, 3), enemy = At(4, 4);
		float frost = mystic.characterStats.MagicDamageHealing * 1.5f;

		// Do it adds a Frost_Event owned by the Mystic as the list's fourth entry, so it comes up
		// after three turns.
		Skill(4, 4, 4);
		DoIt();
		GameManagerAction frostEvent = gm.GMActionList[3];
		Assert.Equal("Frost_Event", frostEvent.EventBase.ActionToDo);
		Assert.Same(mystic, frostEvent.CB);
		PassTurn();
		PassTurn();
		Assert.Equal(150, enemy.characterStats.HP);
		Assert.Contains(ParticlesSystemPool.Instance.EffectParticles, p => p.name == "Frost" && p.gameObject.activeSelf);

		PassTurn();
		Assert.Same(frostEvent, gm.GMActionList[0]);
		Next(30);
		// Each unit in the area loses 1.5 × the Mystic's MagicDamageHealing, less its own
		// MagicAbsortion. The enemy at (4,4) and the allied Soldier beside it are both hit.
		Assert.Equal(150 - (frost - enemy.characterStats.MagicAbsortion), enemy.characterStats.HP);
		Assert.Equal(150 - (frost - soldier.characterStats.MagicAbsortion), soldier.characterStats.HP);
		Assert.DoesNotContain(ParticlesSystemPool.Instance.EffectParticles, p => p.name == "Frost" && p.gameObject.activeSelf);
	}

	[Fact]
	public void PainGloryAndHonourWorkWhenAUnitCarriesThem()
	{
		Battle(LineUp(SkillsType.Pain, SkillsType.Glory, SkillsType.Honour), true, (4, 3), (5, 2));
		CharacterBase soldier = At(4, 3), trickster = At(5, 2), healer = At(4, 2), enemy = At(4, 4);
		float damage = soldier.characterStats.PhysicalDamage, trickDamage = trickster.characterStats.PhysicalDamage;

		// Glory raises the PhysicalDamage of the Soldier and its allies by 1.2× and puts its
		// effect on the Healer but not on the enemy. Honour marks both the Soldier, for 2 turns,
		// and the enemy.
		Skill(2);
		Skill(3, 4, 4);
		Skill(1, 4, 4);
		DoIt();
		Assert.Equal(damage * 1.2f, soldier.characterStats.PhysicalDamage, 3);
		Assert.Equal(trickDamage * 1.2f, trickster.characterStats.PhysicalDamage, 3);
		Assert.NotNull(Effect(healer, SkillsType.Glory));
		Assert.Null(Effect(enemy, SkillsType.Glory));
		Assert.Equal(2, Effect(soldier, SkillsType.Honour).Turns);
		Assert.NotNull(Effect(enemy, SkillsType.Honour));
		Assert.True(enemy.characterStats.HP < 150);

		// Four passes over the two-unit queue give the Soldier two turns, after which Glory's
		// boost and Honour are gone.
		for (int i = 0; i < 4; i++)
		{
			PassTurn();
		}
		Assert.Equal(damage, soldier.characterStats.PhysicalDamage);
		Assert.Null(Effect(soldier, SkillsType.Honour));
	}

	/// <summary>
	/// The example's own line-up: the Healer blesses the Soldier with Life; the Soldier walks up to
	/// the enemy Soldier, strikes it (Pain), takes Glory and challenges it (Honour);
	/// falling, the Soldier comes back, seen again, with half its health.
	/// </summary>
	[Fact]
	public void TheLineUpsPainGloryHonourAndLifeArePlayedFromTheSkillMenuAndLifeRevives()
	{
		Battle(BattleScene.LineUp(1), true, (4, 1), (4, 2));
		CharacterBase soldier = At(4, 2), enemy = At(4, 6);

		// The Healer's third skill, cast on the Soldier's cell, is Life.
		Skill(3, 4, 2);
		DoIt();
		Assert.NotNull(Effect(soldier, SkillsType.Life));
		Click("Move");
		Tap(4, 5);
		Skill(1, 4, 6);
		Skill(2);
		Skill(3, 4, 6);
		DoIt();
		Assert.NotNull(Effect(soldier, SkillsType.Glory));
		Assert.NotNull(Effect(soldier, SkillsType.Honour));
		Assert.NotNull(Effect(enemy, SkillsType.Honour));
		// Every skill used this turn has its counter back at 0.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { soldier.Skill1CoolDown, soldier.Skill2CoolDown, soldier.Skill3CoolDown });

		soldier.characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => soldier.isDead, 1));
		// An enemy deciding while the fallen Soldier still holds its cell.
		Assert.Empty(Decide(enemy));
		// Within 8 seconds Life brings it back at half its BaseHP: active, listed again, and with
		// the dissolve amount at 0.
		Assert.True(Host.RunUntil(() => soldier.characterStats.HP == soldier.characterStats.BaseHP / 2, 8));
		Assert.True(soldier.gameObject.activeSelf);
		Assert.Contains(soldier, gm.ListOfCharacters);
		Assert.Equal(0, soldier.Body.material.GetFloat("_DissolveAmount"));
	}

	[Fact]
	public void MonsterBreedsPlayTheirSkillsAndNightmareStandsABash()
	{
		List<CharacterOnField> lineUp = new List<CharacterOnField>
		{
			BattleScene.Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 1, 4, 3, SkillsType.Bash),
			BattleScene.Unit(Players.enemy, CharacterBreed.Nightmare, CharacterType.None, 1, 3, 3, SkillsType.Frost),
			BattleScene.Unit(Players.enemy, CharacterBreed.Bocaboca, CharacterType.Soldier, 1, 4, 4, SkillsType.Bash),
			BattleScene.Unit(Players.enemy, CharacterBreed.K_eru, CharacterType.Mystic, 1, 5, 3, SkillsType.Poison),
		};
		Battle(lineUp, true, (4, 3), (4, 4), (5, 3), (3, 3));
		CharacterBase soldier = At(4, 3), nightmare = At(3, 3), bocaboca = At(4, 4), keru = At(5, 3);
		// With their AI off the monsters plan nothing, so each of their turns below is played by
		// hand.
		new[] { bocaboca, keru, nightmare }.ToList().ForEach(m => m.GetComponent<CharacterAI>().enabled = false);

		Skill(1, 3, 3);
		DoIt();
		// Bash leaves the Nightmare on (3,3).
		Assert.Same(nightmare, At(3, 3));
		foreach (CharacterBase monster in new[] { bocaboca, keru, nightmare })
		{
			// As the computer does once it has chosen: the plan goes to the unit, which plays it.
			monster.GMaction.action.Add(new CharacterAction(soldier.CurrentPosOnTheMatrix, CharacterStateType.Skill1, monster.SkillsList[0]));
			monster.DoAction();
			Next(30);
		}
		// After the three monster turns the Soldier stands on (4,1) at 135 HP. Poison is on it for
		// 4 turns, and the Nightmare's Frost waits in the list as a Frost_Event.
		Assert.Same(soldier, At(4, 1));
		Assert.Equal(135, soldier.characterStats.HP, 3);
		Assert.Equal(4, Effect(soldier, SkillsType.Poison).Turns);
		Assert.Equal("Frost_Event", gm.GMActionList.Single(a => a.CB == nightmare).EventBase.ActionToDo);
	}
}
