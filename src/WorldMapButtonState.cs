/// <summary>
/// State of a difficulty button or earned star; on and above counts as earned.
/// </summary>
public enum WorldMapButtonState
{
	off,
	on,
	Selected
}
