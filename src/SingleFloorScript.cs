using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hex tile of the board: its cell on the matrix, its height, its six neighbours, the highlight
/// that marks it as a move or attack target, and the player's tap on it.
/// The board is a hexagon of nine columns (x) whose middle column is 4; y grows toward Front.
/// Columns left of the middle sit half a cell higher than the next one to the right, columns right
/// of it half a cell lower, so the side neighbours change with the column (see GetBrotherDir).
/// </summary>
public class SingleFloorScript : MonoBehaviour
{
	/// <summary>
	/// The column where the board is widest; the neighbour offsets change across it.
	/// </summary>
	private const int MiddleColumn = 4;

	/// <summary>
	/// The cell of this tile on the matrix (x column, y row).
	/// </summary>
	public Vector2 HexagonPos;

	/// <summary>
	/// Height level of the tile; a unit steps between tiles whose levels differ by at most its Jump.
	/// </summary>
	public int HeightType;

	/// <summary>
	/// Set while the tile is highlighted as a cell the selected unit can walk to.
	/// </summary>
	public bool WalkOn;

	/// <summary>
	/// Set while the tile is highlighted as a target of an attack or a skill.
	/// </summary>
	public bool AttackCharOnMe;

	/// <summary>
	/// The six sides in the order neighbours are looked at.
	/// </summary>
	private static readonly HexSideType[] AllSides = (HexSideType[])System.Enum.GetValues(typeof(HexSideType));

	private Renderer HexRenderer;
	private Color BaseColor;

	/// <summary>
	/// The three neighbour cells on the upper side (FrontL, Front, FrontR); they may lie off the board.
	/// </summary>
	public List<Vector2> UpNearestHexagon
	{
		get
		{
			return new List<Vector2> { GetBrotherDir(HexSideType.FrontL), GetBrotherDir(HexSideType.Front), GetBrotherDir(HexSideType.FrontR) };
		}
	}

	/// <summary>
	/// The three neighbour cells on the lower side (BackL, Back, BackR); they may lie off the board.
	/// </summary>
	public List<Vector2> DownNearestHexagon
	{
		get
		{
			return new List<Vector2> { GetBrotherDir(HexSideType.BackL), GetBrotherDir(HexSideType.Back), GetBrotherDir(HexSideType.BackR) };
		}
	}

	private void Awake()
	{
		HexRenderer = GetComponentInChildren<Renderer>();
		if (HexRenderer != null)
		{
			BaseColor = HexRenderer.material.color;
		}
	}

	/// <summary>
	/// The player's tap on the tile, while the game takes input.
	/// </summary>
	private void OnMouseDown()
	{
		if (GameManagerScript.CurrentGameManager.IsPlayable)
		{
			GameManagerScript.CurrentGameManager.UpdateGameManagerStatus(HexagonPos);
		}
	}

	/// <summary>
	/// The neighbour cell on the given side (it may lie off the board).
	/// </summary>
	public Vector2 GetBrotherDir(HexSideType side)
	{
		int x = (int)HexagonPos.x;
		int y = (int)HexagonPos.y;
		switch (side)
		{
			case HexSideType.Front:
				return new Vector2(x, y + 1);
			case HexSideType.Back:
				return new Vector2(x, y - 1);
			case HexSideType.FrontR:
				return x < MiddleColumn ? new Vector2(x + 1, y + 1) : new Vector2(x + 1, y);
			case HexSideType.BackR:
				return x < MiddleColumn ? new Vector2(x + 1, y) : new Vector2(x + 1, y - 1);
			case HexSideType.FrontL:
				return x <= MiddleColumn ? new Vector2(x - 1, y) : new Vector2(x - 1, y + 1);
			default:
				return x <= MiddleColumn ? new Vector2(x - 1, y - 1) : new Vector2(x - 1, y);
		}
	}

	/// <summary>
	/// The side on which a neighbour cell lies; Front when the cell is not a neighbour.
	/// </summary>
	public HexSideType GetBrotherDirRespectThisHex(Vector2 pos)
	{
		foreach (HexSideType side in AllSides)
		{
			if (GetBrotherDir(side) == pos)
			{
				return side;
			}
		}
		return HexSideType.Front;
	}

	/// <summary>
	/// True when the cell is one of the six neighbours.
	/// </summary>
	public bool IsABrother(Vector2 pos)
	{
		foreach (HexSideType side in AllSides)
		{
			if (GetBrotherDir(side) == pos)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the cell is a neighbour tile whose height differs from this one by at most jump.
	/// </summary>
	public bool IsABrotherwithHeight(Vector2 pos, int jump)
	{
		if (!IsABrother(pos))
		{
			return false;
		}
		SingleFloorScript brother = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(pos);
		return brother != null && Mathf.Abs(brother.HeightType - HeightType) <= jump;
	}

	/// <summary>
	/// Shows or clears the highlight. A move highlight lets the selected unit walk here (WalkOn);
	/// an attack highlight, or a skill one with attackCharOnIt, makes the tile a target (AttackCharOnMe),
	/// except the unit's own tile when the skill cannot be used on himself. Clearing resets both flags.
	/// </summary>
	public void HighLightHexAndBrothers(bool highlight, bool isMovement, CharacterBase cb, bool isSkill = false, bool attackCharOnIt = false, bool onHimSelf = false)
	{
		Color colour = BaseColor;
		WalkOn = false;
		AttackCharOnMe = false;
		if (highlight && isMovement)
		{
			WalkOn = true;
			colour = Color.blue;
		}
		else if (highlight && isSkill)
		{
			AttackCharOnMe = attackCharOnIt && (onHimSelf || cb.CurrentPosOnTheMatrix != HexagonPos);
			colour = Color.yellow;
		}
		else if (highlight)
		{
			AttackCharOnMe = true;
			colour = Color.red;
		}

		if (HexRenderer != null)
		{
			HexRenderer.material.color = colour;
		}
	}

}
