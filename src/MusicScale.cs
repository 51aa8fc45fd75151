/// <summary>
/// Scale of a music key, sent as its number to the FMOD parameter DPC_MusicKey_Scale.
/// </summary>
public enum MusicScale
{
	Major,
	Minor
}
