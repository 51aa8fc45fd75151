/// <summary>
/// What a captured shard does (SkillContainer.Shard*Action).
/// </summary>
public enum ShardsType
{
	Haste,
	Damage,
	Slow,
	Heal
}
