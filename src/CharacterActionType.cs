/// <summary>
/// Kind of action a CharacterAI weighs for its turn.
/// </summary>
public enum CharacterActionType
{
	Move,
	Attack,
	Skill
}
