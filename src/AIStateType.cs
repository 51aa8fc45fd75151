/// <summary>
/// Where a CharacterAI is in deciding its turn: None starts the worker thread.
/// </summary>
public enum AIStateType
{
	None,
	Processing,
	Acting,
	Waiting
}
