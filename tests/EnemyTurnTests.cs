using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Computer turns and shards in the example's Grassmere battle: an enemy decides and plays its turn
/// by itself, a melee enemy finds a free cell beside its foe, a ranged one walks no farther than its
/// Move to cast, a caster walks to bring its foe into magic reach, a Charge runs once through a foe
/// and is weighed beside a foe fallen under Life, a wounded enemy flees where it can climb, a skill
/// waits for its cooldown, a Nightmare with and without an enemy in reach, a Frost caster dies in
/// its own frost, a shard charges and flares on its turn, and a shard worn down by a melee and then
/// a ranged hit is captured. A player's turn ends by its timer (2 s here) unless the test plays it.
/// </summary>
[Collection("Host")]
public class EnemyTurnTests
{
	GameManagerScript gm;

	/// <summary>
	/// Loads Grassmere with these units, acting in this order, and these shards; runs until the
	/// first unit's turn.
	/// </summary>
	void Battle(List<S4GEOnField> shards, params CharacterOnField[] lineUp)
	{
		gm = Play.Grassmere(5, lineUp.ToList(), shards, true);
		CharacterTimerScript.CurrentTimer.TurnTime = 2;
		Assert.True(Host.RunUntil(() => gm.IsGameStarted && gm.NumberOfTurns == 1 && !CameraBScript.CameraIsMoving, 10));
	}

	static CharacterOnField Unit(Players side, CharacterBreed breed, CharacterType type, int x, int y, params SkillsType[] skills)
	{
		return BattleScene.Unit(side, breed, type, 1, x, y, skills);
	}

	static S4GEOnField Shard(ShardsType type, int x, int y, float resistance)
	{
		return new S4GEOnField { St = type, Level = 1, Power = 8, Defence = resistance / 2, Spirit = resistance / 2, Intelligence = 8, HexPos = new Vector2(x, y) };
	}

	[Fact]
	public void AnEnemyDecidesItsTurnByItselfAndWalksTowardItsFoePastAShardAndAnAllyWithADeathCubeOnTheBoard()
	{
		// Its way to the foe goes round the shard at (4,5) and its ally at (5,5), by (3,5).
		Battle(new List<S4GEOnField> { Shard(ShardsType.Damage, 4, 5, 20) }, Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 2),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 4, 7, SkillsType.Bash), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Trickster, 0, 0),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, 5, 5, SkillsType.Heal));
		CharacterBase enemy = At(4, 7), ally = At(5, 5);
		At(0, 0).characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => gm.DeathCubes.Count == 1, 3));

		Next();
		Assert.Same(enemy, gm.GMActionList[0].CB);
		Next();
		Assert.Same(ally, gm.GMActionList[0].CB);
		// Two steps along that way.
		Assert.Equal(new Vector2(3, 5), enemy.CurrentPosOnTheMatrix);
		Assert.Equal(MatrixElement.Character, gm.GetMatrixElementInPos(new Vector2(3, 5)));
		Assert.Equal(MatrixElement.Sage, gm.GetMatrixElementInPos(new Vector2(4, 5)));
	}

	[Fact]
	public void AMeleeEnemyWalksToAFreeCellBesideItsFoeWhenTheWayThroughUnitsEndsOnATakenOne()
	{
		// From (5,4) the way to the foe at (4,2) through units ends on its ally at (5,2); (4,3) is free, two steps away.
		Battle(new List<S4GEOnField>(), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 5, 4), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 2),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, 5, 2, SkillsType.Heal));
		CharacterBase enemy = At(5, 4);
		Next();
		Assert.Equal(new Vector2(4, 3), enemy.CurrentPosOnTheMatrix);
	}

	[Fact]
	public void ARangedEnemyWalksNoFartherThanItsMoveToUseASkillAndElseStrikesFromWhereItStands()
	{
		// Poison reaches 2 cells: beside the foe at (4,4) is 5 steps round the shards, beyond the Mystic's Move of 3; its magic (3) reaches from (4,7).
		Battle(new List<S4GEOnField> { Shard(ShardsType.Damage, 3, 5, 20), Shard(ShardsType.Damage, 4, 5, 20), Shard(ShardsType.Damage, 5, 5, 20) },
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 4), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Mystic, 4, 7, SkillsType.Poison));
		CharacterBase enemy = At(4, 7), player = At(4, 4);
		enemy.Skill1CoolDown = 2;
		List<Vector2> reach = gm.GetHexagonsInRadiusWithHeigt(3, gm.GetSingleFloorScriptOfExagonFromXY(new Vector2(4, 7)), true, false, true, 1, true);
		reach.Add(new Vector2(4, 7));
		Next();
		Next();
		Assert.Contains(enemy.CurrentPosOnTheMatrix, reach);
		Assert.True(player.characterStats.HP < player.characterStats.BaseHP);
	}

	[Fact]
	public void AMagicEnemyWalksToBringAFoeBeyondItsMagicDistanceIntoReachAndStrikes()
	{
		// The foe is 5 cells away: 2 beyond the Mystic's magic distance of 3, within its Move.
		Battle(new List<S4GEOnField>(), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Mystic, 4, 7), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 2));
		CharacterBase enemy = At(4, 7), player = At(4, 2);
		Next();
		Assert.Equal(new Vector2(4, 4), enemy.CurrentPosOnTheMatrix);
		Assert.True(player.characterStats.HP < player.characterStats.BaseHP);
	}

	[Fact]
	public void AnEnemyChargesOnceThroughItsFoeToTheFreeCellAtTheEndOfTheLine()
	{
		Battle(new List<S4GEOnField>(), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 6), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 4, 7, SkillsType.Charge));
		CharacterBase enemy = At(4, 7), player = At(4, 6);
		enemy.Skill1CoolDown = 3;
		Next();
		Next();
		Assert.Equal(new Vector2(4, 4), enemy.CurrentPosOnTheMatrix);
		// It charges once: one Charge and a strike leave the foe more than three Charges would.
		Assert.True(player.characterStats.HP > player.characterStats.BaseHP - 3 * enemy.characterStats.PhysicalDamage);
	}

	[Fact]
	public void AnEnemyWithChargeDecidesWhileAFoeFallenUnderLifeHoldsItsCellOnTheLine()
	{
		Battle(new List<S4GEOnField>(), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Trickster, 0, 0), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 4, 7, SkillsType.Charge),
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 6));
		CharacterBase enemy = At(4, 7), fallen = At(4, 6);
		enemy.Skill1CoolDown = 3;
		// Blessed with Life, the Soldier falls and holds its cell, on the Charge's line, while the enemy decides.
		fallen.AddSEBListElement(new StatsEffectBySkill(5, 100, StatsEffectedType.Death, fallen.characterStats.HP, SkillsType.Life, true));
		fallen.characterStats.DefendMagicDamage(1000);
		Assert.True(Host.RunUntil(() => fallen.isDead, 1));
		Assert.Empty(Decide(enemy));
	}

	[Fact]
	public void AWoundedEnemyStepsTwoCellsAwayFromItsFoeOnlyWhereItCanClimbEachStep()
	{
		// Hurt and alone on its side, it flees its foe at (1,5): (1,3), then not (1,2), two levels up, but (0,2), one level up.
		Battle(new List<S4GEOnField>(), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 1, 5), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 1, 4));
		CharacterBase enemy = At(1, 4);
		enemy.characterStats.HP = 60;
		Next();
		Next();
		Assert.Equal(new Vector2(0, 2), enemy.CurrentPosOnTheMatrix);
	}

	[Fact]
	public void AnEnemyUsesASkillOnlyOnceItsCooldownIsFull()
	{
		// Poison's cooldown is 2: not ready on K'eru's first turn, ready on its second.
		Battle(new List<S4GEOnField>(), Unit(Players.enemy, CharacterBreed.K_eru, CharacterType.Mystic, 4, 5, SkillsType.Poison), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 2));
		CharacterBase player = At(4, 2);
		Next();
		Assert.DoesNotContain(player.SEBSList, s => s.SType == SkillsType.Poison);
		Next();
		Next();
		Assert.Contains(player.SEBSList, s => s.SType == SkillsType.Poison);
	}

	[Fact]
	public void ANightmareStrikesAnEnemyInMagicReachAndWithNoneInReachItsTurnStillEnds()
	{
		Battle(new List<S4GEOnField>(), Unit(Players.enemy, CharacterBreed.Nightmare, CharacterType.None, 8, 4, SkillsType.Frost), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 4));
		CharacterBase player = At(4, 4);
		Next();
		Assert.True(player.characterStats.HP < player.characterStats.BaseHP);
		Assert.Same(player, gm.currentTouchedCharacter);

		// Six cells away: beyond its magic distance, and it never moves.
		Battle(new List<S4GEOnField>(), Unit(Players.enemy, CharacterBreed.Nightmare, CharacterType.None, 8, 4, SkillsType.Frost), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 2));
		player = At(4, 2);
		Next();
		Assert.Equal(player.characterStats.BaseHP, player.characterStats.HP);
		Assert.NotNull(At(8, 4));
		Assert.Same(player, gm.currentTouchedCharacter);
	}

	[Fact]
	public void AFrostCasterCaughtInItsOwnFrostLeavesADeathCubeAndTheQueueGoesOn()
	{
		Battle(new List<S4GEOnField>(), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Mystic, 3, 2, SkillsType.Poison, SkillsType.Slow, SkillsType.Vanish, SkillsType.Frost),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Soldier, 4, 8, SkillsType.Bash), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 8, 0));
		CharacterBase mystic = At(3, 2);
		mystic.Skill4CoolDown = 4;
		mystic.characterStats.DefendMagicDamage(70);

		// Frost on the cell in front: the caster stands in its area.
		Click("Skills");
		Click("Skill4");
		Tap(3, 3);
		Click("DoIt");
		Assert.True(Host.RunUntil(() => gm.GMActionList[0].CB == mystic && gm.GMActionList[0].EventBase != null && gm.GMActionList[0].EventBase.ActionToDo == "Frost_Event", 60));
		Next();
		Assert.True(Host.RunUntil(() => gm.GetMatrixElementInPos(new Vector2(3, 2)) == MatrixElement.DeathCube, 10));
		Next();
	}

	[Fact]
	public void AShardChargesTurnByTurnThenJoinsTheQueueAndFlaresOnItsTurn()
	{
		Battle(new List<S4GEOnField> { Shard(ShardsType.Damage, 4, 4, 20) },
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 3), Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, 4, 8, SkillsType.Heal));
		SAGEScript shard = UnityEngine.Object.FindObjectOfType<SAGEScript>();
		CharacterBase player = At(4, 3);
		shard.LoadingTurns = 2;

		Next();
		Assert.Equal(1, shard.LoadingTurns);
		Assert.DoesNotContain(gm.GMActionList, a => a.S4GE == shard);
		Next();
		Assert.Equal(0, shard.LoadingTurns);
		Assert.Equal(shard, gm.GMActionList.Last().S4GE);

		// Its turn: it flares at the units around it, then goes to the back of the queue.
		Assert.True(Host.RunUntil(() => gm.GMActionList[0].S4GE == shard, 40));
		float hp = player.characterStats.HP;
		Next();
		Assert.True(player.characterStats.HP < hp);
		Next();
		Assert.Equal(shard, gm.GMActionList.Last().S4GE);
	}

	[Fact]
	public void AShardWornDownByAMeleeAndThenARangedHitIsCapturedAndStrikesTheOtherSide()
	{
		Battle(new List<S4GEOnField> { Shard(ShardsType.Damage, 4, 4, 40) },
			Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Soldier, 4, 3), Unit(Players.p1, CharacterBreed.Vessel, CharacterType.Mystic, 4, 1),
			Unit(Players.enemy, CharacterBreed.EvilVessel, CharacterType.Healer, 4, 8, SkillsType.Heal));
		SAGEScript shard = UnityEngine.Object.FindObjectOfType<SAGEScript>();
		CharacterBase enemy = At(4, 8);

		Click("Act");
		Tap(4, 4);
		Assert.Equal(CharacterStateType.Attack1, gm.currentTouchedCharacter.GMaction.action.Single().CharState);
		Click("DoIt");
		Next();
		Assert.True(shard.gameObject.activeSelf);
		Assert.Equal(MatrixElement.Sage, gm.GetMatrixElementInPos(new Vector2(4, 4)));

		Click("Act");
		Tap(4, 4);
		Assert.Equal(CharacterStateType.Attack2, gm.currentTouchedCharacter.GMaction.action.Single().CharState);
		Click("DoIt");
		Next();
		Assert.False(shard.gameObject.activeSelf);
		Assert.Equal(MatrixElement.None, gm.GetMatrixElementInPos(new Vector2(4, 4)));
		Assert.True(enemy.characterStats.HP < enemy.characterStats.BaseHP);
	}
}
