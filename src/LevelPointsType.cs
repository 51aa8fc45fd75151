/// <summary>
/// What a unit earned level points for.
/// </summary>
public enum LevelPointsType
{
	PhysicAttack,
	MagicAttack,
	Kill
}
