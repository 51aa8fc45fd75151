/*
 * Checks that the game's data tables match the enums and code that look rows up in them. Each
 * breed must have one stats row per class. Each carried skill needs one skill row, one AI-skill
 * row with known tags, and a same-named CharacterAI method. Each tutorial step needs text, and the
 * three levels must appear in order. Carried skills are gathered by reflection over
 * BaseSkillContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Every data file in StreamingAssets loads through Utils.Deserialize and holds what the game looks up in it.
/// </summary>
public class DataFilesTests
{
	/// <summary>
	/// CharacterType.None, which Nightmares use elsewhere, is not among the four classes checked.
	/// </summary>
	static readonly CharacterType[] Classes = { CharacterType.Soldier, CharacterType.Trickster, CharacterType.Healer, CharacterType.Mystic };

	/// <summary>
	/// Every skill a unit can carry: the lists of BaseSkillContainer.
	/// </summary>
	static IEnumerable<SkillsType> CarriedSkills()
	{
		var container = new BaseSkillContainer();
		// Calls each public method of BaseSkillContainer that returns List<SkillsType>, with no
		// arguments. Distinct checks a skill found in several lists only once.
		return typeof(BaseSkillContainer).GetMethods().Where(m => m.ReturnType == typeof(List<SkillsType>))
			.SelectMany(m => (List<SkillsType>)m.Invoke(container, null)).Distinct();
	}

	[Fact]
	public void ValuesHoldEveryClassOfEveryBreed()
	{
		var values = Utils.Deserialize<List<CharBaseBaseInfo>>("Values");
		foreach (CharacterBreed breed in Enum.GetValues(typeof(CharacterBreed)))
			foreach (var type in Classes)
				Assert.True(values.Count(r => r.CType == type && r.CBreed == breed && r.BaseHP > 0 && (r.MovingRange > 0) != (breed == CharacterBreed.Nightmare)) == 1, breed + " " + type);
	}

	[Fact]
	public void SkillListsHoldEveryCarriedSkill()
	{
		var skills = Utils.Deserialize<List<SkillClass>>("SkillList");
		var aiSkills = Utils.Deserialize<List<AISkillClass>>("AISkillList");
		string[] tags = { "AttackSkill", "HealSkill", "FleeSkill", "BuffSkill", "DebuffSkill", "Short_RangeSkill", "Long_RangeSkill", "IndividualSkill", "GroupSkill" };
		foreach (var skill in CarriedSkills())
		{
			// Skill rows are matched by the enum value's name, and each needs a positive cooldown
			// and some info text.
			Assert.True(skills.Count(r => r.SkillName == skill.ToString() && r.SkillCoolDown > 0 && r.SkillInfo.Length > 0) == 1, skill.ToString());
			var ai = aiSkills.Single(r => r.Skill == skill);
			Assert.NotEmpty(ai.Tags);
			Assert.All(ai.Tags, t => Assert.Contains(t, tags));
			// The AI looks for a public CharacterAI method named exactly after each carried skill.
			Assert.NotNull(typeof(CharacterAI).GetMethod(skill.ToString()));
		}
	}

	[Fact]
	public void TutorialsHoldEveryStepAndLevelsEveryStage()
	{
		var t1 = Utils.Deserialize<List<Tutorial1Text>>("Tutorial_01");
		var t2 = Utils.Deserialize<List<Tutorial2Text>>("Tutorial_02");
		var t3 = Utils.Deserialize<List<Tutorial3Text>>("Tutorial_03");
		// Single fails when a step has no row or more than one.
		Assert.All(Enum.GetValues<Tutorial1Type>(), s => Assert.NotEmpty(t1.Single(r => r.TutorialEnumerator == s).TutorialEnumeratorText));
		Assert.All(Enum.GetValues<Tutorial2Type>(), s => Assert.NotEmpty(t2.Single(r => r.TutorialEnumerator == s).TutorialEnumeratorText));
		Assert.All(Enum.GetValues<Tutorial3Type>(), s => Assert.NotEmpty(t3.Single(r => r.TutorialEnumerator == s).TutorialEnumeratorText));

		var levels = Utils.Deserialize<List<LvlClass>>("LevelsList");
		// Level names must match exactly, in this order, with no extra levels.
		Assert.Equal(new[] { "Grassmere", "Memory Shrine", "Waterfall Passage" }, levels.Select(r => r.Name));
		Assert.All(levels, r => Assert.NotEmpty(r.Description));
	}
}
