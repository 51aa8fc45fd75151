/// <summary>
/// What the player is choosing for the selected unit. Skill1..Skill4 are 5..8 (CharacterAI maps skill slot s to Skill1 + s).
/// </summary>
public enum CharUIMode
{
	None = 0,
	Act = 1,
	Move = 2,
	Skill = 3,
	Doit = 4,
	Skill1 = 5,
	Skill2 = 6,
	Skill3 = 7,
	Skill4 = 8
}
