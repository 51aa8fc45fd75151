/// <summary>
/// Side a unit plays for; enemy (2) is the side that may be AI driven.
/// </summary>
public enum Players
{
	p1 = 0,
	p2 = 1,
	enemy = 2
}
