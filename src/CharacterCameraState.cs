/// <summary>
/// Camera zoom of the acting unit, used as an int by CharacterBase.SetCamera: 0 the close search,
/// 1 to 3 the fixed spots, 4 Base and 5 Top; Close1/Close2 are where the close search ended.
/// </summary>
public enum CharacterCameraState
{
	ChooseHex = 0,
	Range1 = 1,
	Range2 = 2,
	Range3 = 3,
	Base = 4,
	Top = 5,
	Close1 = 6,
	Close2 = 7
}
