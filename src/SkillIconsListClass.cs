/*
 * Looks up skill and buff or debuff sprites by SkillsType and holds skill text entries split on
 * underscores for lookup by type. Sprites are assigned in the Inspector; Instance is set in Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillIconsListClass : MonoBehaviour
{
	[Header("Skills/Act Icon")]
	public Sprite Pain;
	public Sprite Glory;
	public Sprite Honour;
	public Sprite Revenge;
	public Sprite Trap;
	public Sprite Trick;
	public Sprite Grab;
	public Sprite Shadow;
	public Sprite Mirage;
	public Sprite Wound;
	public Sprite Dama;
	public Sprite Remedy;
	public Sprite Weak;
	public Sprite Poison;
	public Sprite Vanish;
	public Sprite Frost;
	public Sprite Dust;
	public Sprite Slow;
	public Sprite Ignite;
	public Sprite Drain;
	public Sprite Shield;
	public Sprite Bash;
	public Sprite Aggro;
	public Sprite Charge;
	public Sprite Wall;
	public Sprite Cripple;
	public Sprite Protect;
	public Sprite Regen;
	public Sprite Reflect;
	public Sprite Life;
	public Sprite Holy;
	public Sprite Heal;
	public Sprite Justice;
	public Sprite Haste;
	[Header("Buff/Debuff Icon")]
	public Sprite GloryBuff;
	public Sprite HonourBuff;
	public Sprite HonourDeBuff;
	public Sprite RevengeBuff;
	public Sprite TrapDeBuff;
	public Sprite ShadowBuff;
	public Sprite WeakDeBuff;
	public Sprite PoisonDeBuff;
	public Sprite ShieldBuff;
	public Sprite RegenBuff;
	public Sprite ReflectBuff;
	public Sprite LifeBuff;

	public static SkillIconsListClass Instance;
	/// <summary>
	/// Replaced on each InfoSkillSplitter call; empty until then.
	/// </summary>
	private List<List<string>> SkillsInfoContainer = new List<List<string>>();

	private void Start()
	{
		Instance = this;
	}

	/// <summary>
	/// buffDebuff only matters for Honour, choosing HonourBuff when true and HonourDeBuff when
	/// false; other types ignore it.
	/// </summary>
	public Sprite GetBuffDebuffIconFromSkillType(SkillsType st, bool buffDebuff = true)
	{
		switch (st)
		{
			case SkillsType.Regen:
				return RegenBuff;
			case SkillsType.Frost:
				return Frost;
			case SkillsType.Glory:
				return GloryBuff;
			case SkillsType.Grab:
				return Grab;
			case SkillsType.Honour:
				return buffDebuff ? HonourBuff : HonourDeBuff;
			case SkillsType.Life:
				return LifeBuff;
			case SkillsType.Pain:
				return Pain;
			case SkillsType.Reflect:
				return ReflectBuff;
			case SkillsType.Poison:
				return PoisonDeBuff;
			case SkillsType.Shield:
				return ShieldBuff;
			case SkillsType.Revenge:
				return RevengeBuff;
			case SkillsType.Shadow:
				return ShadowBuff;
			case SkillsType.Trap:
				return TrapDeBuff;
			case SkillsType.Trick:
				return Trick;
			case SkillsType.Vanish:
				return Vanish;
			case SkillsType.Weak:
				return WeakDeBuff;
			case SkillsType.Heal:
				return Heal;
			case SkillsType.Justice:
				return Justice;
			case SkillsType.Holy:
				return Holy;
			case SkillsType.Haste:
				return Haste;
			case SkillsType.Aggro:
				return RevengeBuff;
			case SkillsType.Bash:
				return ShadowBuff;
			case SkillsType.Charge:
				return TrapDeBuff;
			case SkillsType.Cripple:
				return Trick;
			case SkillsType.Dama:
				return Vanish;
			case SkillsType.Drain:
				return WeakDeBuff;
			case SkillsType.Ignite:
				return Heal;
			case SkillsType.Mirage:
				return Justice;
			case SkillsType.Remedy:
				return Holy;
			case SkillsType.Slow:
				return Haste;
			case SkillsType.Wall:
				return Holy;
			case SkillsType.Wound:
				return Haste;
			case SkillsType.Protect:
				return Protect;
		}
		// Any SkillsType not listed in the switch yields null, so callers must handle a missing
		// sprite.
		return null;
	}

	/// <summary>
	/// One-to-one mapping from each listed type to its same-named skill sprite; unlisted types
	/// return null.
	/// </summary>
	public Sprite GetIconFromSkillType(SkillsType st)
	{
		switch (st)
		{
			case SkillsType.Regen:
				return Regen;
			case SkillsType.Frost:
				return Frost;
			case SkillsType.Glory:
				return Glory;
			case SkillsType.Grab:
				return Grab;
			case SkillsType.Honour:
				return Honour;
			case SkillsType.Life:
				return Life;
			case SkillsType.Pain:
				return Pain;
			case SkillsType.Reflect:
				return Reflect;
			case SkillsType.Poison:
				return Poison;
			case SkillsType.Shield:
				return Shield;
			case SkillsType.Revenge:
				return Revenge;
			case SkillsType.Shadow:
				return Shadow;
			case SkillsType.Trap:
				return Trap;
			case SkillsType.Trick:
				return Trick;
			case SkillsType.Vanish:
				return Vanish;
			case SkillsType.Weak:
				return Weak;
			case SkillsType.Heal:
				return Heal;
			case SkillsType.Justice:
				return Justice;
			case SkillsType.Holy:
				return Holy;
			case SkillsType.Haste:
				return Haste;
			case SkillsType.Aggro:
				return Aggro;
			case SkillsType.Bash:
				return Bash;
			case SkillsType.Charge:
				return Charge;
			case SkillsType.Cripple:
				return Cripple;
			case SkillsType.Dama:
				return Dama;
			case SkillsType.Drain:
				return Drain;
			case SkillsType.Ignite:
				return Ignite;
			case SkillsType.Mirage:
				return Mirage;
			case SkillsType.Remedy:
				return Remedy;
			case SkillsType.Slow:
				return Slow;
			case SkillsType.Wall:
				return Wall;
			case SkillsType.Wound:
				return Wound;
			case SkillsType.Protect:
				return Protect;
		}
		return null;
	}

	public void InfoSkillSplitter(List<string> skills) {
		// Discards earlier entries, so each call fully replaces the lookup data.
		SkillsInfoContainer = new List<List<string>>();
		foreach (var skill in skills)
		{
			// Each string becomes its fields, for example "Frost_Slows_2" gives ["Frost", "Slows",
			// "2"]; the first field is the key GetSkillInfoFromSkillType matches.
			SkillsInfoContainer.Add(skill.Split('_').ToList());
		}
	}

	public List<string> GetSkillInfoFromSkillType(SkillsType st) {
		// Matches by substring of the enum name in the first field, taking the first hit in input
		// order, so a key such as "HealAll" also matches Heal; First throws
		// InvalidOperationException when nothing matches or InfoSkillSplitter was never called.
		return SkillsInfoContainer.Where(r => r[0].Contains(st.ToString())).First();
	}
}
