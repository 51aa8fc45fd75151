/// <summary>
/// Kind of floor tile FloorScript places; the first seven values are picked at random.
/// </summary>
public enum FloorType
{
	Base,
	AddSpeed,
	AddAtt,
	AddDef,
	SubSpeed,
	SubAtt,
	SubDef
}
