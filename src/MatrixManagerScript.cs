using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The board: its tiles, the occupancy matrix (what stands on each cell, as MatrixElement values,
/// indexed [x, y]) and the stage's line-up of units and shards. It answers every board query of
/// GameManagerScript: cells in a radius, in a radius walked with height and jump, in a line, the
/// path toward a cell, free cells, the tile of a cell and the cell of a world position.
/// </summary>
public class MatrixManagerScript : MonoBehaviour
{
	/// <summary>
	/// Matrix value of a cell that has no tile: it is not on the board.
	/// </summary>
	private const int NoTile = -1;

	/// <summary>
	/// The column where the board is widest (as in SingleFloorScript and GameManagerScript.GetHexDirection).
	/// </summary>
	private const int MiddleColumn = 4;

	private static readonly HexSideType[] AllSides = (HexSideType[])System.Enum.GetValues(typeof(HexSideType));

	/// <summary>
	/// The tiles of the board.
	/// </summary>
	public List<SingleFloorScript> LoSFS = new List<SingleFloorScript>();

	/// <summary>
	/// The units of the stage. A unit without FixedPos is given a random free cell, written to its HexPos.
	/// </summary>
	public List<CharacterOnField> CharactersOnField = new List<CharacterOnField>();

	/// <summary>
	/// The shards of the stage. A shard with RandomPos is given a random free cell, written to its HexPos.
	/// </summary>
	public List<S4GEOnField> S4GEsOnField = new List<S4GEOnField>();

	/// <summary>
	/// The stage number, used to unlock the next one on a win.
	/// </summary>
	public int Level;

	/// <summary>
	/// The difficulty played, whose star a win earns.
	/// </summary>
	public WorldMapDifficultyState Difficulty;

	private int[,] Matrix;

	private SingleFloorScript[,] Tiles;

	/// <summary>
	/// Takes the stage chosen on the world map, if any, and fills the matrix, so the board is ready
	/// before GameManagerScript.Start places the units.
	/// </summary>
	private void Awake()
	{
		LevelGeneratorScript levelGenerator = LevelGeneratorScript.Instance;
		if (levelGenerator && levelGenerator.CharactersOnField != null && levelGenerator.CharactersOnField.Count > 0)
		{
			CharactersOnField = levelGenerator.CharactersOnField;
			S4GEsOnField = levelGenerator.S4GEsOnField;
			Level = levelGenerator.Level;
			Difficulty = levelGenerator.Difficulty;
		}

		int width = 0;
		int height = 0;
		foreach (SingleFloorScript sfs in LoSFS)
		{
			width = Mathf.Max(width, (int)sfs.HexagonPos.x + 1);
			height = Mathf.Max(height, (int)sfs.HexagonPos.y + 1);
		}
		Matrix = new int[width, height];
		Tiles = new SingleFloorScript[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				Matrix[x, y] = NoTile;
			}
		}
		foreach (SingleFloorScript sfs in LoSFS)
		{
			Tiles[(int)sfs.HexagonPos.x, (int)sfs.HexagonPos.y] = sfs;
			Matrix[(int)sfs.HexagonPos.x, (int)sfs.HexagonPos.y] = (int)MatrixElement.None;
		}

		// Fixed cells first, so a random cell never takes one of them.
		foreach (CharacterOnField charOnField in CharactersOnField.Where(r => r.FixedPos))
		{
			SetNewCharacterPos(charOnField.HexPos, MatrixElement.Character);
		}
		foreach (S4GEOnField s4geOnField in S4GEsOnField.Where(r => !r.RandomPos))
		{
			SetSAGEOnMatrix(s4geOnField.HexPos);
		}
		foreach (CharacterOnField charOnField in CharactersOnField.Where(r => !r.FixedPos))
		{
			charOnField.HexPos = GetRandomFreePos();
			SetNewCharacterPos(charOnField.HexPos, MatrixElement.Character);
		}
		foreach (S4GEOnField s4geOnField in S4GEsOnField.Where(r => r.RandomPos))
		{
			s4geOnField.HexPos = GetRandomFreePos();
			SetSAGEOnMatrix(s4geOnField.HexPos);
		}
	}

	#region Queries

	/// <summary>
	/// The occupancy matrix itself ([x, y] of MatrixElement values, -1 where there is no tile).
	/// </summary>
	public int[,] GetCurrentPlayerMatrix(bool endP)
	{
		return Matrix;
	}

	/// <summary>
	/// What stands on a cell; a cell off the board gives the value -1, which is none of the names.
	/// </summary>
	public MatrixElement GetMatrixElementInPos(Vector2 pos)
	{
		return (MatrixElement)ElementAt(pos);
	}

	/// <summary>
	/// True when the cell has a tile.
	/// </summary>
	public bool IsPosInsideTheHex(Vector2 pos)
	{
		return TileAt(pos) != null;
	}

	/// <summary>
	/// The tile of a cell, null off the board.
	/// </summary>
	public SingleFloorScript GetSingleFloorScriptOfExagonFromXY(Vector2 xy)
	{
		return TileAt(xy);
	}

	/// <summary>
	/// The transform of a cell's tile.
	/// </summary>
	public Transform GetTransformOfExagonFromXY(Vector2 xy)
	{
		return TileAt(xy).transform;
	}

	/// <summary>
	/// The cell under a world position: the tile nearest to it on the ground plane (x, z).
	/// </summary>
	public Vector2 GetV2FromV3(Vector3 pos)
	{
		SingleFloorScript nearest = LoSFS.OrderBy(r => (r.transform.position.x - pos.x) * (r.transform.position.x - pos.x)
			+ (r.transform.position.z - pos.z) * (r.transform.position.z - pos.z)).First();
		return nearest.HexagonPos;
	}

	/// <summary>
	/// A random cell with a tile and nothing on it; (-1,-1) when there is none.
	/// </summary>
	public Vector2 GetRandomFreePos()
	{
		List<Vector2> free = BoardCells().Where(r => IsFree(r)).ToList();
		if (free.Count == 0)
		{
			return new Vector2(-1, -1);
		}
		return free[Random.Range(0, free.Count)];
	}

	/// <summary>
	/// The cells that hold a shard, column by column.
	/// </summary>
	public List<Vector2> GetSagesOnTheBattleField()
	{
		return BoardCells().Where(r => ElementAt(r) == (int)MatrixElement.Sage).ToList();
	}

	/// <summary>
	/// The cells within areaRange steps of the tile (isSum), or exactly areaRange steps away (not isSum),
	/// nearest first; the tile itself is step 0. Distance is counted on the hex grid, whatever stands
	/// on the cells. With height only cells whose height differs from the tile's by at most jump are kept.
	/// isCleaning clears every tile's highlight first.
	/// </summary>
	public List<Vector2> GetHexagonsInRadius(int areaRange, SingleFloorScript charHexSS, bool isSum, bool isCleaning, bool height, int jump)
	{
		if (isCleaning)
		{
			foreach (SingleFloorScript sfs in LoSFS)
			{
				sfs.HighLightHexAndBrothers(false, false, null);
			}
		}

		Vector2 centre = charHexSS.HexagonPos;
		return BoardCells()
			.Where(r => isSum ? HexDistance(centre, r) <= areaRange : HexDistance(centre, r) == areaRange)
			.Where(r => !height || Mathf.Abs(TileAt(r).HeightType - charHexSS.HeightType) <= jump)
			.OrderBy(r => HexDistance(centre, r))
			.ToList();
	}

	/// <summary>
	/// The cells a unit on the tile reaches in areaRange steps (isSum), or in exactly areaRange steps
	/// (not isSum), nearest first: each step goes to a neighbour tile whose height differs by at most
	/// jump; with obstacles, occupied cells stop the way and are left out. isCleaning clears every
	/// tile's highlight first.
	/// </summary>
	public List<Vector2> GetHexagonsInRadiusWithHeigt(int areaRange, SingleFloorScript charHexSS, bool isSum, bool isCleaning, int jump, bool obstacles)
	{
		if (isCleaning)
		{
			foreach (SingleFloorScript sfs in LoSFS)
			{
				sfs.HighLightHexAndBrothers(false, false, null);
			}
		}

		List<Vector2> reached = new List<Vector2> { charHexSS.HexagonPos };
		Dictionary<Vector2, int> steps = new Dictionary<Vector2, int> { { charHexSS.HexagonPos, 0 } };
		for (int i = 0; i < reached.Count; i++)
		{
			Vector2 cell = reached[i];
			if (steps[cell] == areaRange)
			{
				continue;
			}
			SingleFloorScript cellSFS = TileAt(cell);
			foreach (HexSideType side in AllSides)
			{
				Vector2 next = cellSFS.GetBrotherDir(side);
				SingleFloorScript nextSFS = TileAt(next);
				if (nextSFS == null || steps.ContainsKey(next) || Mathf.Abs(nextSFS.HeightType - cellSFS.HeightType) > jump
					|| (obstacles && !IsFree(next)))
				{
					continue;
				}
				steps[next] = steps[cell] + 1;
				reached.Add(next);
			}
		}

		return reached.Where(r => (isSum ? steps[r] <= areaRange : steps[r] == areaRange) && (!obstacles || IsFree(r))).ToList();
	}

	/// <summary>
	/// The cells on straight lines from the tile, one line per side in sidesToCheck, each up to lineHex
	/// cells, near to far. A line ends at the board's edge, at tillThisHex (included), and with height
	/// where a step changes height by more than jump. Without withChar, cells that hold a unit, shard
	/// or death cube are passed over but not listed. range is how far the longest line got
	/// (0 for one cell, -1 for none).
	/// </summary>
	public List<Vector2> GetHexagonsInLine(int lineHex, SingleFloorScript charHexSS, List<HexSideType> sidesToCheck, Vector2 tillThisHex, out int range, bool height, int jump, bool withChar)
	{
		List<Vector2> line = new List<Vector2>();
		range = -1;
		foreach (HexSideType side in sidesToCheck)
		{
			SingleFloorScript current = charHexSS;
			for (int i = 0; i < lineHex; i++)
			{
				Vector2 next = current.GetBrotherDir(side);
				SingleFloorScript nextSFS = TileAt(next);
				if (nextSFS == null || (height && Mathf.Abs(nextSFS.HeightType - current.HeightType) > jump))
				{
					break;
				}
				if (withChar || IsFree(next))
				{
					line.Add(next);
				}
				range = Mathf.Max(range, i);
				current = nextSFS;
				if (next == tillThisHex)
				{
					break;
				}
			}
		}
		return line;
	}

	/// <summary>
	/// The cell of movingRangeHex, other than prevPos and free, nearest to endPos (the fewer steps the
	/// better on a tie); startPos when none is nearer than it.
	/// </summary>
	public Vector2 GetBestNearYouHexagon(Vector2 startPos, Vector2 endPos, Vector2 prevPos, List<MoveHexInRange> movingRangeHex)
	{
		Vector2 best = startPos;
		int bestDistance = HexDistance(startPos, endPos);
		int bestRange = 0;
		foreach (MoveHexInRange hex in movingRangeHex)
		{
			if (hex.Pos == prevPos || !IsFree(hex.Pos))
			{
				continue;
			}
			int distance = HexDistance(hex.Pos, endPos);
			if (distance < bestDistance || (distance == bestDistance && hex.Range < bestRange))
			{
				best = hex.Pos;
				bestDistance = distance;
				bestRange = hex.Range;
			}
		}
		return best;
	}

	/// <summary>
	/// The shortest path from startPos to endPos, target first: endPos, ..., the first step, startPos
	/// (just startPos when they are the same cell). Each step goes to a neighbour tile whose height
	/// differs by at most jump and never onto prevPos. A cell that holds something stops the way, except
	/// endPos itself; without checkForEnemies units do not (they may move away), shards and death cubes do.
	/// Empty when endPos cannot be reached.
	/// </summary>
	public List<Vector2> GetBestNearYouHexagonList(Vector2 startPos, Vector2 endPos, Vector2 prevPos, int jump, bool checkForEnemies)
	{
		List<Vector2> path = new List<Vector2>();
		if (TileAt(startPos) == null || TileAt(endPos) == null)
		{
			return path;
		}

		Dictionary<Vector2, Vector2> cameFrom = new Dictionary<Vector2, Vector2> { { startPos, startPos } };
		if (prevPos != endPos)
		{
			cameFrom[prevPos] = prevPos;
		}
		Queue<Vector2> frontier = new Queue<Vector2>();
		frontier.Enqueue(startPos);
		while (frontier.Count > 0 && !cameFrom.ContainsKey(endPos))
		{
			Vector2 cell = frontier.Dequeue();
			SingleFloorScript cellSFS = TileAt(cell);
			foreach (HexSideType side in AllSides)
			{
				Vector2 next = cellSFS.GetBrotherDir(side);
				SingleFloorScript nextSFS = TileAt(next);
				if (nextSFS == null || cameFrom.ContainsKey(next) || Mathf.Abs(nextSFS.HeightType - cellSFS.HeightType) > jump
					|| (next != endPos && !IsFree(next) && (checkForEnemies || ElementAt(next) != (int)MatrixElement.Character)))
				{
					continue;
				}
				cameFrom[next] = cell;
				frontier.Enqueue(next);
			}
		}

		if (!cameFrom.ContainsKey(endPos))
		{
			return path;
		}
		for (Vector2 cell = endPos; cell != startPos; cell = cameFrom[cell])
		{
			path.Add(cell);
		}
		path.Add(startPos);
		return path;
	}

	#endregion

	#region Setters

	/// <summary>
	/// Writes what now stands on a cell (None when it is left).
	/// </summary>
	public void SetNewCharacterPos(Vector2 pos, MatrixElement etype)
	{
		Matrix[(int)pos.x, (int)pos.y] = (int)etype;
	}

	/// <summary>
	/// A dead unit leaves a death cube on its cell.
	/// </summary>
	public void SetDeathCharacterPos(Vector2 pos)
	{
		Matrix[(int)pos.x, (int)pos.y] = (int)MatrixElement.DeathCube;
	}

	/// <summary>
	/// A shard stands on the cell.
	/// </summary>
	public void SetSAGEOnMatrix(Vector2 pos)
	{
		Matrix[(int)pos.x, (int)pos.y] = (int)MatrixElement.Sage;
	}

	#endregion

	#region Helpers

	/// <summary>
	/// The cells that have a tile, column by column.
	/// </summary>
	private IEnumerable<Vector2> BoardCells()
	{
		for (int x = 0; x < Tiles.GetLength(0); x++)
		{
			for (int y = 0; y < Tiles.GetLength(1); y++)
			{
				if (Tiles[x, y] != null)
				{
					yield return new Vector2(x, y);
				}
			}
		}
	}

	private bool IsInMatrix(int x, int y)
	{
		return x >= 0 && y >= 0 && x < Matrix.GetLength(0) && y < Matrix.GetLength(1);
	}

	private int ElementAt(Vector2 pos)
	{
		return IsInMatrix((int)pos.x, (int)pos.y) ? Matrix[(int)pos.x, (int)pos.y] : NoTile;
	}

	private SingleFloorScript TileAt(Vector2 pos)
	{
		return IsInMatrix((int)pos.x, (int)pos.y) ? Tiles[(int)pos.x, (int)pos.y] : null;
	}

	/// <summary>
	/// A cell with a tile and nothing on it.
	/// </summary>
	private bool IsFree(Vector2 pos)
	{
		return ElementAt(pos) == (int)MatrixElement.None;
	}

	/// <summary>
	/// Steps between two cells on the hex grid. On the row axis RowOnSkewedAxis gives, every cell has
	/// the neighbours (0,+1) (0,-1) (+1,0) (+1,-1) (-1,+1) (-1,0), so the usual axial distance applies.
	/// </summary>
	private static int HexDistance(Vector2 a, Vector2 b)
	{
		int dq = (int)b.x - (int)a.x;
		int dr = RowOnSkewedAxis(b) - RowOnSkewedAxis(a);
		return (Mathf.Abs(dq) + Mathf.Abs(dr) + Mathf.Abs(dq + dr)) / 2;
	}

	private static int RowOnSkewedAxis(Vector2 pos)
	{
		return (int)pos.x <= MiddleColumn ? (int)pos.y - (int)pos.x : (int)pos.y - MiddleColumn;
	}

	#endregion
}
