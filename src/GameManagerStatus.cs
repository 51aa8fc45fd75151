/// <summary>
/// Whether the player has a unit selected.
/// </summary>
public enum GameManagerStatus
{
	none,
	CharacterSelected
}
