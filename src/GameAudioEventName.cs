/// <summary>
/// Character sound named by an animation event (AudioOnAnimationHelper.PlayAction) and keyed in CharacterAudio.
/// </summary>
public enum GameAudioEventName
{
	Walk,
	Attack1,
	Attack2,
	Jump,
	Hit,
	HealBuff,
	UseItem,
	GainSage,
	Die,
	Win
}
