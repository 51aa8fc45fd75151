/// <summary>
/// State of an action-menu button (Move, Act, Skill).
/// </summary>
public enum UIFirstMenuStatus
{
	idle,
	Pressed,
	MoveToAct,
	MoveToOrigin
}
