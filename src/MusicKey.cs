using System;

/// <summary>
/// The key of a track at one music tier: base note and scale.
/// </summary>
[Serializable]
public class MusicKey
{
	public MusicNote note;
	public MusicScale scale;
}
