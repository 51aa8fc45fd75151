/// <summary>
/// The six sides of a hex, clockwise from the front.
/// </summary>
public enum HexSideType
{
	Front,
	FrontR,
	BackR,
	Back,
	BackL,
	FrontL
}
