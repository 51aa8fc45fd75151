using System;

/// <summary>
/// Pairs a character sound name with its FMOD event. The key is gameEventNameOverride when set,
/// otherwise the name of gameEventName.
/// </summary>
[Serializable]
public class GameAudioEvent
{
	public GameAudioEventName gameEventName;
	public string gameEventNameOverride = string.Empty;
	[FMODUnity.EventRef]
	public string fmodEventName;
}
