/// <summary>
/// Action a unit performs. Cast through int to AnimationStateType, so every shared name has the same number there.
/// </summary>
public enum CharacterStateType
{
	None = 0,
	Walk = 2,
	Attack1 = 3,
	Attack2 = 4,
	WalkHurt = 5,
	Jump = 7,
	UseItem = 10,
	Die = 12,
	Skill1 = 14,
	Skill2 = 15,
	Skill3 = 16,
	Skill4 = 17
}
