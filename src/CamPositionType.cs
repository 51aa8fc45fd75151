/// <summary>
/// Camera placement asked of CameraBScript.SetCamPosition.
/// </summary>
public enum CamPositionType
{
	Game,
	PosSelection
}
