/// <summary>
/// Base note of a music key, sent as its number (C = 0) to the FMOD parameter DPC_MusicKey_BaseNote.
/// </summary>
public enum MusicNote
{
	C,
	Db,
	D,
	Eb,
	E,
	F,
	Gb,
	G,
	Ab,
	A,
	Bb,
	B
}
