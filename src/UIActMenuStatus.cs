/// <summary>
/// State of the Do-it button.
/// </summary>
public enum UIActMenuStatus
{
	NotActive,
	Active
}
