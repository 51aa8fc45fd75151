/// <summary>
/// What occupies a board cell. A vacated cell is written as None and read as Empty, FreeSpace or Walkable,
/// so those are one value. Only Character is above 2 and above DeathCube; Sage and DeathCube are below Character.
/// </summary>
public enum MatrixElement
{
	None = 0,
	/// <summary>Same as None: a cell with nothing on it.</summary>
	Empty = None,
	/// <summary>Same as None.</summary>
	FreeSpace = None,
	/// <summary>Same as None.</summary>
	Walkable = None,
	Sage = 1,
	DeathCube = 2,
	Character = 3
}
