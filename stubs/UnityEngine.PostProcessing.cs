// Stand-in for Unity's Post Processing Stack v1 (namespace UnityEngine.PostProcessing: PostProcessingProfile,
// PostProcessingBehaviour), written for this project so the game's scripts run without Unity. No image effect is
// applied: the camera's behaviour only holds the profile the game chose for the stage.
namespace UnityEngine.PostProcessing
{
	/// <summary>
	/// A profile asset (a set of effect settings); the game only picks one per stage.
	/// </summary>
	public class PostProcessingProfile : ScriptableObject
	{
	}

	/// <summary>
	/// Put on a camera; applies its profile.
	/// </summary>
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}
