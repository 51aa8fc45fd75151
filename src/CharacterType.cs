/// <summary>
/// Class of a unit. None is 0 and the classes count from 1 (the monsters pick their weapon slot as type - 1).
/// </summary>
public enum CharacterType
{
	None = 0,
	Soldier = 1,
	Trickster = 2,
	Healer = 3,
	Mystic = 4
}
