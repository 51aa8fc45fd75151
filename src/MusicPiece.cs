using System;
using System.Collections.Generic;

/// <summary>
/// A music track: its FMOD event and its key at each music tier.
/// </summary>
[Serializable]
public class MusicPiece
{
	[FMODUnity.EventRef]
	public string musicName;
	public List<MusicKey> musicKeyMap = new List<MusicKey>();
}
