/// <summary>
/// Difficulty chosen for a stage.
/// </summary>
public enum WorldMapDifficultyState
{
	Easy,
	Hard,
	Waves
}
