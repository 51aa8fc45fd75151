/// <summary>
/// Contextual tip shown by UICanvasTipManager.
/// </summary>
public enum TipsType
{
	QUEUE,
	COUNTDOWN,
	ACTIONS,
	MOVE,
	ATTACK,
	SKILLS,
	SKILLSCOOLDOWN,
	UNITS,
	SOLDIER,
	TRICKSTER,
	HEALER,
	MYSTIC,
	HPBAR,
	DEFEATED,
	STRATEGY1,
	STRATEGY2,
	STRATEGY3
}
