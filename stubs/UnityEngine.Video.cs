// Stand-in for Unity's UnityEngine.Video (VideoPlayer), written for this project so the game's scripts run without
// Unity. No video is decoded: the player only records whether it was told to play.
namespace UnityEngine.Video
{
	/// <summary>
	/// Plays a clip on its GameObject (the menu's intro video on the main camera).
	/// </summary>
	public sealed class VideoPlayer : Behaviour
	{
		/// <summary>
		/// True from Play() until Stop().
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
