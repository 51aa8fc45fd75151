/// <summary>
/// Animation of a unit, written as an int to the Animator parameter "AnimState".
/// Skill1..Skill4 are 14..17 (CharacterBase.SkillAttackPosition); the values shared with
/// CharacterStateType have the same numbers there.
/// </summary>
public enum AnimationStateType
{
	none = 0,
	Idle = 1,
	Walk = 2,
	Attack1 = 3,
	Attack2 = 4,
	WalkHurt = 5,
	IdleHurt = 6,
	Jump = 7,
	Hit = 8,
	HealBuff = 9,
	UseItem = 10,
	GainSage = 11,
	Die = 12,
	Win = 13,
	Skill1 = 14,
	Skill2 = 15,
	Skill3 = 16,
	Skill4 = 17,
	/// <summary>The walk of a unit under 30% HP: the same animation as WalkHurt.</summary>
	Limp = WalkHurt,
	/// <summary>The idle of a unit under 30% HP: the same animation as IdleHurt.</summary>
	Limp_Idle = IdleHurt
}
