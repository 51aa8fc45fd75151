/// <summary>
/// Race of a unit: the player's Vessels, their evil copies and the three monster kinds.
/// </summary>
public enum CharacterBreed
{
	Vessel,
	EvilVessel,
	Bocaboca,
	K_eru,
	Nightmare
}
