/*
 * Each test builds a fresh board with MakeBoard from Hexagon or Rectangle cells and units from
 * Unit. It then queries the board directly, using Tile to get a cell's SingleFloorScript for
 * neighbour questions. Together the tests pin down the column-based hex coordinates, plain and
 * walked radii, straight lines along a side, paths returned target first, and what each cell holds
 * once the board has placed units and shards. Rectangles never pass column 2, so every rectangle
 * cell uses the same offsets: FrontR of (x, y) is (x + 1, y + 1) and BackR is (x + 1, y).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's rules (MatrixManagerScript and SingleFloorScript) on boards made here: the nine-column
/// hexagon of the game, or a small rectangle left of the middle column, with heights and units.
/// </summary>
[Collection("Host")]
public class BoardTests
{
	/// <summary>
	/// Every HexSideType value; the neighbour test relies on the opposite of side n being (n + 3) %
	/// 6.
	/// </summary>
	private static readonly HexSideType[] Sides = (HexSideType[])System.Enum.GetValues(typeof(HexSideType));

	/// <summary>
	/// Builds a board of the given cells (x, y, height) with the given units and shards.
	/// </summary>
	private static MatrixManagerScript MakeBoard(IEnumerable<(int x, int y, int h)> cells, List<CharacterOnField> units = null, List<S4GEOnField> shards = null)
	{
		// Resets the host so no board or objects from an earlier test remain when this one is
		// built.
		Host.Reset();
		MatrixManagerScript board = null;
		// The tests read occupancy right after MakeBoard returns, so the board's placement of
		// units and shards has already happened once Build returns.
		Host.Build(() =>
		{
			board = new GameObject("Board").AddComponent<MatrixManagerScript>();
			foreach (var cell in cells)
			{
				SingleFloorScript sfs = new GameObject("Hex " + cell.x + " " + cell.y).AddComponent<SingleFloorScript>();
				sfs.HexagonPos = new Vector2(cell.x, cell.y);
				sfs.HeightType = cell.h;
				board.LoSFS.Add(sfs);
			}
			// Null arguments become empty lists, so the board always gets a list for units and
			// shards.
			board.CharactersOnField = units ?? new List<CharacterOnField>();
			board.S4GEsOnField = shards ?? new List<S4GEOnField>();
		});
		return board;
	}

	/// <summary>
	/// The game's board: nine columns, column x holding 9 - |x - 4| cells from y = 0, all at height 0.
	/// </summary>
	private static IEnumerable<(int, int, int)> Hexagon()
	{
		for (int x = 0; x < 9; x++)
		{
			// Column 0 holds 5 cells, column 4 holds 9 and column 8 holds 5, so the board has 61
			// cells: the full radius-4 disc around (4,4).
			for (int y = 0; y < 9 - System.Math.Abs(x - 4); y++)
			{
				yield return (x, y, 0);
			}
		}
	}

	/// <summary>
	/// A width by height rectangle, heights from the function (0 when null).
	/// </summary>
	private static IEnumerable<(int, int, int)> Rectangle(int width, int height, System.Func<int, int, int> h = null)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				// Without a height function every cell is flat, so height rules never block
				// anything.
				yield return (x, y, h == null ? 0 : h(x, y));
			}
		}
	}

	private static CharacterOnField Unit(int x, int y)
	{
		// FixedPos keeps the unit on the given cell; a unit with FixedPos false is given a free
		// cell by the board instead.
		return new CharacterOnField { FixedPos = true, HexPos = new Vector2(x, y), SkillsList = new List<SkillsType>() };
	}

	private static SingleFloorScript Tile(MatrixManagerScript board, int x, int y)
	{
		return board.GetSingleFloorScriptOfExagonFromXY(new Vector2(x, y));
	}

	#region Neighbours and radius

	[Fact]
	public void NeighboursAreMutualAndAreTheRadiusOneRing()
	{
		MatrixManagerScript board = MakeBoard(Hexagon());
		foreach (SingleFloorScript sfs in board.LoSFS)
		{
			// With the inclusive flag false, only cells at exactly the radius come back, so radius
			// 1 is the ring of neighbours without the centre.
			List<Vector2> ring = board.GetHexagonsInRadius(1, sfs, false, false, false, 1);
			// Neighbours that fall off the board are dropped, so edge and corner tiles have fewer
			// than six.
			List<Vector2> brothers = Sides.Select(s => sfs.GetBrotherDir(s)).Where(p => board.IsPosInsideTheHex(p)).ToList();
			Assert.Equal(brothers.OrderBy(p => p.x).ThenBy(p => p.y), ring.OrderBy(p => p.x).ThenBy(p => p.y));
			foreach (HexSideType side in Sides)
			{
				Vector2 brother = sfs.GetBrotherDir(side);
				// GetBrotherDirRespectThisHex inverts GetBrotherDir for every side, even when the
				// neighbour lies off the board.
				Assert.Equal(side, sfs.GetBrotherDirRespectThisHex(brother));
				if (board.IsPosInsideTheHex(brother))
				{
					// The neighbour sees this tile on the opposite side.
					Assert.Equal((HexSideType)(((int)side + 3) % 6), Tile(board, (int)brother.x, (int)brother.y).GetBrotherDirRespectThisHex(sfs.HexagonPos));
					// Adjacency is mutual: the neighbour also counts this tile as a brother.
					Assert.True(Tile(board, (int)brother.x, (int)brother.y).IsABrother(sfs.HexagonPos));
				}
			}
		}
	}

	[Fact]
	public void SideNeighboursShiftAcrossTheMiddleColumn()
	{
		MatrixManagerScript board = MakeBoard(Hexagon());
		// Left of the middle the right-hand column sits half a cell lower, right of it half a cell higher.
		Assert.Equal(new Vector2(3, 3), Tile(board, 2, 2).GetBrotherDir(HexSideType.FrontR));
		// (2,2) is left of the middle, so its right neighbours are (3,3) and (3,2). From (4,4),
		// both sides shift the same way, and from (6,4) the left neighbours are one row higher.
		Assert.Equal(new Vector2(3, 2), Tile(board, 2, 2).GetBrotherDir(HexSideType.BackR));
		Assert.Equal(new Vector2(5, 4), Tile(board, 4, 4).GetBrotherDir(HexSideType.FrontR));
		Assert.Equal(new Vector2(5, 3), Tile(board, 4, 4).GetBrotherDir(HexSideType.BackR));
		Assert.Equal(new Vector2(3, 4), Tile(board, 4, 4).GetBrotherDir(HexSideType.FrontL));
		Assert.Equal(new Vector2(3, 3), Tile(board, 4, 4).GetBrotherDir(HexSideType.BackL));
		Assert.Equal(new Vector2(5, 5), Tile(board, 6, 4).GetBrotherDir(HexSideType.FrontL));
		Assert.Equal(new Vector2(5, 4), Tile(board, 6, 4).GetBrotherDir(HexSideType.BackL));
	}

	[Fact]
	public void RadiusCountsHexStepsAndStaysOnTheBoard()
	{
		MatrixManagerScript board = MakeBoard(Hexagon());
		SingleFloorScript centre = Tile(board, 4, 4);

		// The inclusive disc of radius 2 has 1 + 6 + 12 = 19 cells, and the centre comes first.
		List<Vector2> disc = board.GetHexagonsInRadius(2, centre, true, false, false, 1);
		Assert.Equal(19, disc.Count);
		Assert.Equal(new Vector2(4, 4), disc.First());
		// Without the inclusive flag only the 12 cells at exactly distance 2 are given. At
		// distance 5 no cell is left on this radius-4 board, so the result is empty.
		Assert.Equal(12, board.GetHexagonsInRadius(2, centre, false, false, false, 1).Count);
		Assert.Equal(61, board.GetHexagonsInRadius(4, centre, true, false, false, 1).Count);
		Assert.Empty(board.GetHexagonsInRadius(5, centre, false, false, false, 1));

		// From a corner only the cells on the board are given.
		List<Vector2> corner = board.GetHexagonsInRadius(1, Tile(board, 0, 0), true, false, false, 1);
		Assert.Equal(4, corner.Count);
		Assert.All(corner, p => Assert.True(board.IsPosInsideTheHex(p)));
		Assert.False(board.IsPosInsideTheHex(new Vector2(0, 5)));
	}

	[Fact]
	public void RadiusWithHeightKeepsCellsWithinJumpOfTheCentre()
	{
		// Column 2 stands 2 above the centre's height. With the height check on and a jump of 1 it
		// is excluded. A jump of 2, or no height check, lets (2,1) in.
		MatrixManagerScript board = MakeBoard(Rectangle(3, 3, (x, y) => x == 2 ? 2 : 0));
		List<Vector2> cells = board.GetHexagonsInRadius(1, Tile(board, 1, 1), true, false, true, 1);
		Assert.DoesNotContain(cells, p => p.x == 2);
		Assert.Contains(new Vector2(0, 1), cells);
		Assert.Contains(new Vector2(2, 1), board.GetHexagonsInRadius(1, Tile(board, 1, 1), true, false, true, 2));
		Assert.Contains(new Vector2(2, 1), board.GetHexagonsInRadius(1, Tile(board, 1, 1), true, false, false, 1));
	}

	#endregion

	#region Radius walked with height and jump

	[Fact]
	public void WalkedRadiusGoesAroundAWallTooHighToJump()
	{
		// Column 1 is a wall of height 2, except its top cell (1,3).
		MatrixManagerScript board = MakeBoard(Rectangle(3, 4, (x, y) => x == 1 && y < 3 ? 2 : 0));
		SingleFloorScript start = Tile(board, 0, 0);

		// With a jump of 1 the wall cells cannot be entered. (2,0) lies three steps past (2,3),
		// seven steps in all, beyond radius 4.
		List<Vector2> jump1 = board.GetHexagonsInRadiusWithHeigt(4, start, true, false, 1, false);
		Assert.DoesNotContain(new Vector2(1, 0), jump1);
		Assert.Contains(new Vector2(1, 3), jump1);
		Assert.DoesNotContain(new Vector2(2, 0), jump1);

		// Around the wall (2,3) is 4 steps away: (0,1) (0,2) (1,3) (2,3).
		Assert.Contains(new Vector2(2, 3), board.GetHexagonsInRadiusWithHeigt(4, start, false, false, 1, false));
		Assert.DoesNotContain(new Vector2(2, 3), board.GetHexagonsInRadiusWithHeigt(3, start, true, false, 1, false));

		// A jump of 2 lets the first step climb straight onto the wall at (1,0).
		List<Vector2> jump2 = board.GetHexagonsInRadiusWithHeigt(1, start, true, false, 2, false);
		Assert.Contains(new Vector2(1, 0), jump2);
	}

	[Fact]
	public void WalkedRadiusWithObstaclesIsBlockedByUnits()
	{
		// A line of three cells at x = 0; a unit in the middle.
		MatrixManagerScript board = MakeBoard(Rectangle(1, 3), new List<CharacterOnField> { Unit(0, 1) });
		SingleFloorScript start = Tile(board, 0, 0);

		// With obstacles on, the unit at (0,1) blocks the only way, so only the start remains.
		// With obstacles off, all three cells are reached.
		Assert.Equal(new[] { new Vector2(0, 0) }, board.GetHexagonsInRadiusWithHeigt(2, start, true, false, 1, true));
		Assert.Equal(3, board.GetHexagonsInRadiusWithHeigt(2, start, true, false, 1, false).Count);
	}

	#endregion

	#region Line

	[Fact]
	public void LinePassesUnitsOnlyWhenAskedAndStopsAtTheTarget()
	{
		MatrixManagerScript board = MakeBoard(Rectangle(1, 5), new List<CharacterOnField> { Unit(0, 2) });
		SingleFloorScript start = Tile(board, 0, 0);
		List<HexSideType> front = new List<HexSideType> { HexSideType.Front };
		int range;

		// With the last flag false, the occupied cell is left out but the line carries on to (0,3)
		// and range is 2. With it true, the unit's cell is listed too.
		Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, 3) }, board.GetHexagonsInLine(3, start, front, new Vector2(-1, -1), out range, false, 1, false));
		Assert.Equal(2, range);
		Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, 2), new Vector2(0, 3) }, board.GetHexagonsInLine(3, start, front, new Vector2(-1, -1), out range, false, 1, true));
		// A target at (0,2) ends the line there, and range is 1.
		Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, 2) }, board.GetHexagonsInLine(3, start, front, new Vector2(0, 2), out range, false, 1, true));
		Assert.Equal(1, range);

		// Backwards the board ends at once.
		Assert.Empty(board.GetHexagonsInLine(3, start, new List<HexSideType> { HexSideType.Back }, new Vector2(-1, -1), out range, false, 1, true));
		// An empty line reports range -1.
		Assert.Equal(-1, range);
	}

	[Fact]
	public void LineWithHeightStopsAtAStepHigherThanJump()
	{
		MatrixManagerScript board = MakeBoard(Rectangle(1, 5, (x, y) => y >= 2 ? 1 : 0));
		SingleFloorScript start = Tile(board, 0, 0);
		List<HexSideType> front = new List<HexSideType> { HexSideType.Front };
		int range;

		// From y = 2 the floor is one level up. With the height check and a jump of 0 the line
		// stops at (0,1). A jump of 1, or no height check, gives all three cells the range allows.
		Assert.Equal(new[] { new Vector2(0, 1) }, board.GetHexagonsInLine(3, start, front, new Vector2(-1, -1), out range, true, 0, true));
		Assert.Equal(3, board.GetHexagonsInLine(3, start, front, new Vector2(-1, -1), out range, true, 1, true).Count);
		Assert.Equal(3, board.GetHexagonsInLine(3, start, front, new Vector2(-1, -1), out range, false, 0, true).Count);
	}

	[Fact]
	public void LinesFollowEachSide()
	{
		MatrixManagerScript board = MakeBoard(Hexagon());
		SingleFloorScript centre = Tile(board, 4, 4);
		int range;
		List<Vector2> line = board.GetHexagonsInLine(4, centre, new List<HexSideType> { HexSideType.FrontR }, new Vector2(-1, -1), out range, false, 1, true);
		// FrontR from the middle column and then right of it keeps y at 4, so the line runs
		// straight to the board edge at x = 8.
		Assert.Equal(new[] { new Vector2(5, 4), new Vector2(6, 4), new Vector2(7, 4), new Vector2(8, 4) }, line);

		List<Vector2> all = board.GetHexagonsInLine(2, centre, Sides.ToList(), new Vector2(-1, -1), out range, false, 1, true);
		// Six sides at range 2 give 12 distinct cells, all inside the radius-2 disc.
		Assert.Equal(12, all.Distinct().Count());
		Assert.All(all, p => Assert.Contains(p, board.GetHexagonsInRadius(2, centre, true, false, false, 1)));
	}

	#endregion

	#region Path

	[Fact]
	public void PathGoesAroundAnOccupiedCellTargetFirst()
	{
		// Two columns; a unit at (0,1) between (0,0) and (0,2).
		MatrixManagerScript board = MakeBoard(Rectangle(2, 3), new List<CharacterOnField> { Unit(0, 1) });
		Vector2 start = new Vector2(0, 0);
		Vector2 end = new Vector2(0, 2);

		// With occupancy checked, the path avoids the unit: (0,0), (1,1), (1,2), (0,2), returned
		// target first as (0,2), (1,2), (1,1), (0,0).
		List<Vector2> path = board.GetBestNearYouHexagonList(start, end, start, 1, true);
		Assert.Equal(end, path.First());
		Assert.Equal(start, path.Last());
		Assert.DoesNotContain(new Vector2(0, 1), path);
		Assert.Equal(4, path.Count);
		for (int i = 0; i < path.Count - 1; i++)
		{
			Assert.True(Tile(board, (int)path[i].x, (int)path[i].y).IsABrother(path[i + 1]));
		}

		// Without the check the path goes straight through the unit.
		Assert.Equal(new[] { end, new Vector2(0, 1), start }, board.GetBestNearYouHexagonList(start, end, start, 1, false));
	}

	[Fact]
	public void PathReachesAnOccupiedTargetAndRespectsJump()
	{
		MatrixManagerScript board = MakeBoard(Rectangle(1, 4, (x, y) => y == 3 ? 2 : 0), new List<CharacterOnField> { Unit(0, 2) });
		Vector2 start = new Vector2(0, 0);

		// An occupied target is still reachable as the path's end.
		Assert.Equal(new[] { new Vector2(0, 2), new Vector2(0, 1), start }, board.GetBestNearYouHexagonList(start, new Vector2(0, 2), start, 1, true));
		// With a jump of 1 the 2-level step onto (0,3) blocks the path, and an empty list comes
		// back. A jump of 2 allows it, passing the unit because occupancy is not checked.
		Assert.Empty(board.GetBestNearYouHexagonList(start, new Vector2(0, 3), start, 1, false));
		Assert.Equal(4, board.GetBestNearYouHexagonList(start, new Vector2(0, 3), start, 2, false).Count);
		// Start equal to target gives a one-cell path. An off-board target gives an empty list.
		Assert.Equal(new[] { start }, board.GetBestNearYouHexagonList(start, start, start, 1, true));
		Assert.Empty(board.GetBestNearYouHexagonList(start, new Vector2(-1, -1), start, 1, true));
	}

	[Fact]
	public void BestNearCellIsTheFreeOneNearestTheTarget()
	{
		MatrixManagerScript board = MakeBoard(Rectangle(1, 5), new List<CharacterOnField> { Unit(0, 2) });
		List<MoveHexInRange> range = new List<MoveHexInRange> { new MoveHexInRange(1, new Vector2(0, 1)), new MoveHexInRange(2, new Vector2(0, 2)) };

		// (0,2) holds the unit, so (0,1) is the free cell in range nearest (0,4).
		Assert.Equal(new Vector2(0, 1), board.GetBestNearYouHexagon(new Vector2(0, 0), new Vector2(0, 4), new Vector2(0, 0), range));
		Assert.Equal(new Vector2(0, 0), board.GetBestNearYouHexagon(new Vector2(0, 0), new Vector2(0, 4), new Vector2(0, 1), range));
	}

	#endregion

	#region Occupancy

	[Fact]
	public void LineUpIsPlacedAndRandomCellsAreWrittenBack()
	{
		CharacterOnField roaming = new CharacterOnField { FixedPos = false, HexPos = new Vector2(0, 0), SkillsList = new List<SkillsType>() };
		S4GEOnField shard = new S4GEOnField { RandomPos = true };
		S4GEOnField fixedShard = new S4GEOnField { HexPos = new Vector2(1, 1) };
		// The 2 by 2 board has four cells. The fixed unit takes (0,0) and the fixed shard takes
		// (1,1), leaving (0,1) and (1,0) for the roaming unit and the random shard.
		MatrixManagerScript board = MakeBoard(Rectangle(2, 2), new List<CharacterOnField> { Unit(0, 0), roaming }, new List<S4GEOnField> { shard, fixedShard });

		Assert.Equal(MatrixElement.Character, board.GetMatrixElementInPos(new Vector2(0, 0)));
		Assert.Equal(MatrixElement.Sage, board.GetMatrixElementInPos(new Vector2(1, 1)));
		// The two cells left go to the roaming unit and the random shard.
		Assert.NotEqual(roaming.HexPos, shard.HexPos);
		Assert.Equal(MatrixElement.Character, board.GetMatrixElementInPos(roaming.HexPos));
		Assert.Equal(MatrixElement.Sage, board.GetMatrixElementInPos(shard.HexPos));
		Assert.Contains(roaming.HexPos, new[] { new Vector2(0, 1), new Vector2(1, 0) });
		Assert.Equal(2, board.GetSagesOnTheBattleField().Count);
		// With all four cells taken, GetRandomFreePos reports (-1, -1).
		Assert.Equal(new Vector2(-1, -1), board.GetRandomFreePos());
		// The player matrix's first dimension is 2 on this two-by-two board.
		Assert.Equal(2, board.GetCurrentPlayerMatrix(false).GetLength(0));
	}

	[Fact]
	public void SettersChangeWhatACellHolds()
	{
		MatrixManagerScript board = MakeBoard(Rectangle(2, 1), new List<CharacterOnField> { Unit(0, 0) });
		Vector2 a = new Vector2(0, 0);
		Vector2 b = new Vector2(1, 0);

		board.SetNewCharacterPos(a, MatrixElement.None);
		board.SetNewCharacterPos(b, MatrixElement.Character);
		// A cell set to None reads back as FreeSpace, so it becomes the only free cell.
		Assert.Equal(MatrixElement.FreeSpace, board.GetMatrixElementInPos(a));
		Assert.Equal(MatrixElement.Character, board.GetMatrixElementInPos(b));
		Assert.Equal(a, board.GetRandomFreePos());

		board.SetDeathCharacterPos(b);
		Assert.Equal(MatrixElement.DeathCube, board.GetMatrixElementInPos(b));
		board.SetSAGEOnMatrix(a);
		Assert.Equal(MatrixElement.Sage, board.GetMatrixElementInPos(a));
		Assert.Equal(new[] { a }, board.GetSagesOnTheBattleField());
		// Once the death cube and the shard fill both cells, no free cell is left.
		Assert.Equal(new Vector2(-1, -1), board.GetRandomFreePos());
	}

	#endregion
}
